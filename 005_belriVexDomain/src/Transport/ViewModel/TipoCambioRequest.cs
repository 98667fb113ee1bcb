/*
 * Carries a single decimal Venta value and nothing else.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.ViewModel
{
    public class TipoCambioRequest
    {
        public decimal Venta { get; set; }
    }
}
