/*
 * Two decimal amounts for one client, whose Cliente navigation is named Proveedor and pairs with
 * ClienteId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class SaldoPuntaje
    {
        public int SaldoPuntajeId { get; set; }
        public virtual Cliente Proveedor { get; set; }
        public int ClienteId { get; set; }
        public decimal SaldoAcumu { get; set; }
        public decimal SaldoFinal { get; set; }
    }
}
