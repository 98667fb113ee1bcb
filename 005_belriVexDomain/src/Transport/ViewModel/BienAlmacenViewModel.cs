/*
 * Bundles a list of goods with the document-level totals shown beside them. The totals are stored
 * values, not sums taken from the list.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.ViewModel
{
    public class BienAlmacenViewModel
    {
        public decimal Descuento { get; set; }
        public string IncluyeImpuesto { get; set; }
        public decimal MontoTotal { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TotalExonerado { get; set; }
        public decimal TotalImpuesto { get; set; }
        public decimal TotalInafecto { get; set; }
        /// <summary>
        /// This list starts empty rather than null, so callers can add lines without a null check.
        /// </summary>
        public List<BienServicioViewModel> lista { get; set; } = new List<BienServicioViewModel>();
    }
}
