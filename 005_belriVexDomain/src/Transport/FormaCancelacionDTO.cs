/*
 * Carries how a sale is settled: payment and sale form references, amount paid, change, number of
 * days and due date.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class FormaCancelacionDTO
    {
        public decimal Cantidad { get; set; }
        public DateTime FechaVencimiento { get; set; }
        public string FormaPago { get; set; }
        public int FormaPagoId { get; set; }
        public FormaVentaDTO FormaVentaDTO { get; set; }
        public int FormaVentaId { get; set; }
        /// <summary>
        /// Typed as System.Web.Mvc.SelectListItem, so this transport class depends on the ASP.NET
        /// MVC assembly; the list is null until assigned.
        /// </summary>
        public List<System.Web.Mvc.SelectListItem> LstFormaVenta { get; set; }
        public decimal MontoPago { get; set; }
        public decimal MontoVuelto { get; set; }
        /// <summary>
        /// A decimal rather than an int, so fractional day counts are not prevented here.
        /// </summary>
        public decimal NumeroDias { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
