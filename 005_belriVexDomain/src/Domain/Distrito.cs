/*
 * Lowest geographic level; each district belongs to one Provincia through ProvinciaId and has a
 * code and a name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Distrito
    {
        public int DistritoId { get; set; }
        public virtual Provincia Provincia { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public int ProvinciaId { get; set; }
    }
}
