/*
 * One goods line of a transfer guide, with required good, unit and parent-guide ids, a quantity, a
 * unit value and discount figures. ImporteTotal is stored, not computed from the other fields
 * here, so whoever fills the line must keep the fields consistent.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class GuiaRemisionBien
    {
        public int GuiaRemisionBienId { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public virtual GuiaRemision GuiaRemision { get; set; }
        public int GuiaRemisionId { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public virtual UnidadMedida UnidadMedida { get; set; }
        public int UnidadMedidaId { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
