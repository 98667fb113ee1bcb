/*
 * Brand lookup with a code, a name and an image string; quotation lines reference it optionally
 * through MarcaId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Marca
    {
        public int MarcaId { get; set; }
        public string Codigo { get; set; }
        public string Imagen { get; set; }
        public string Nombre { get; set; }
    }
}
