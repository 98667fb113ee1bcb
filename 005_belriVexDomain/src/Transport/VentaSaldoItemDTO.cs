/*
 * Holds one line of a balance sale: its quantity, unit value, discount percent, value and amount,
 * total and weights, joined to its header through VentaSaldoId. Unlike OrdenItemDTO, its
 * UnidadMedidaId is not nullable, so it reads zero when unset.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class VentaSaldoItemDTO
    {
        public decimal Cantidad { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal PesoBruto { get; set; }
        public decimal PesoNeto { get; set; }
        public decimal PorcentDescuento { get; set; }
        public UnidadMedidaDTO UnidadMedidaDTO { get; set; }
        public int UnidadMedidaId { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ValorUnitario { get; set; }
        public int VentaSaldoId { get; set; }
        public int VentaSaldoItemId { get; set; }
    }
}
