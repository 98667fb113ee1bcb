/*
 * One payment entry for an Orden. It holds the payment and sale forms, amount paid, change
 * returned, total, due date and a decimal day count. Nothing here makes OrdenId unique, so one
 * order may have several rows.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class FormaCancelacion
    {
        public int FormaCancelacionId { get; set; }
        public int OrdenId { get; set; }
        public virtual Orden Orden { get; set; }
        public int FormaPagoId { get; set; }
        public int FormaVentaId { get; set; }
        public decimal Cantidad { get; set; }
        public DateTime FechaVencimiento { get; set; }
        public decimal NumeroDias { get; set; }
        public decimal MontoPago { get; set; }
        public decimal MontoVuelto { get; set; }
        public decimal ValorTotal { get; set; }
        public virtual FormaVenta FormaVenta { get; set; }
    }
}
