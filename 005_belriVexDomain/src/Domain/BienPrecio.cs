/*
 * One price row of a BienAlmacen for a given TipoPrecio, with a Margen and the PrecioDolares,
 * PrecioNacional and PrecioSinIgv amounts, each stored as given with nothing derived here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class BienPrecio
    {
        public int BienPrecioId { get; set; }
        public virtual BienAlmacen BienAlmacen { get; set; }
        public int BienAlmacenId { get; set; }
        public decimal Margen { get; set; }
        public decimal PrecioDolares { get; set; }
        public decimal PrecioNacional { get; set; }
        public decimal PrecioSinIgv { get; set; }
        public virtual TipoPrecio TipoPrecio { get; set; }
        public int TipoPrecioId { get; set; }
    }
}
