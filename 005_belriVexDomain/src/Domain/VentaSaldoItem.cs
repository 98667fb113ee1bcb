/*
 * Defines one line of a VentaSaldo, linked by VentaSaldoId, with unit, code, description,
 * quantity, unit value, discount figures and line total.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class VentaSaldoItem
    {
        public int VentaSaldoItemId { get; set; }
        public virtual UnidadMedida UnidadMedida { get; set; }
        public int VentaSaldoId { get; set; }
        public int UnidadMedidaId { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public decimal Cantidad { get; set; }
        public decimal ValorUnitario { get; set; }
        /// <summary>
        /// Discount and total figures are stored, not derived, so whoever fills them must keep them
        /// in step.
        /// </summary>
        public decimal PorcentDescuento { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
    }
}
