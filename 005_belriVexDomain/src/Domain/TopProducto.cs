/*
 * Lists one BienServicio under one Almacen as a top product entry with a status string; each link
 * is held both as an id and as a reference.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TopProducto
    {
        public int TopProductoId { get; set; }
        public int AlmacenId { get; set; }
        public virtual Almacen Almacen { get; set; }
        public int BienServicioId { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public string Estado { get; set; }
    }
}
