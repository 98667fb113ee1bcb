/*
 * Carries a bank record's id, name, description and status.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class BancoDTO
    {
        public int BancoId { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
        public string Nombre { get; set; }
    }
}
