/*
 * Holds one unit of measure's name, its short form in Abreaviatura, and its key.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class UnidadMedidaDTO
    {
        public string Abreaviatura { get; set; }
        public string Nombre { get; set; }
        public int UnidadMedidaId { get; set; }
    }
}
