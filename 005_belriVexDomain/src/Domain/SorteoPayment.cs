/*
 * Payment row with a cost, a date and an Opciones string for one client and one Sorteo. Opciones
 * is text here but an int on Sorteo, and the Sorteo id is spelled sorteoId in lower case.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class SorteoPayment
    {
        public int SorteoPaymentId { get; set; }
        public int ClienteId { get; set; }
        public decimal Costo { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string Opciones { get; set; }
        public virtual Cliente Proveedor { get; set; }
        public virtual Sorteo Sorteo { get; set; }
        public int sorteoId { get; set; }
    }
}
