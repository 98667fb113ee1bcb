/*
 * Catalog level below SubCategoria; each row must name its SubCategoriaId and has a name and an
 * Estado string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class DetalleCategoria
    {
        public int DetalleCategoriaId { get; set; }
        public virtual SubCategoria SubCategoria { get; set; }
        public int SubCategoriaId { get; set; }
        public string Nombre { get; set; }
        public string Estado { get; set; }
    }
}
