/*
 * Row pairing a CreditoId with a BancoId and holding Comision and Concepto as free text.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Cuentas
    {
        public int CuentasId { get; set; }
        public int CreditoId { get; set; }
        public int BancoId { get; set; }
        public string Comision { get; set; }
        public string Concepto { get; set; }
    }
}
