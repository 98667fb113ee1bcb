/*
 * Bank record with a name, a description and a status kept as text.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Banco
    {
        public int BancoId { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
    }
}
