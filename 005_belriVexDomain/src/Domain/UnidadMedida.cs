/*
 * Defines a unit of measure with its id, name, code and Abreaviatura.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class UnidadMedida
    {
        public int UnidadMedidaId { get; set; }
        public string Abreaviatura { get; set; }
        public string Nombre { get; set; }
        public string Codigo { get; set; }
    }
}
