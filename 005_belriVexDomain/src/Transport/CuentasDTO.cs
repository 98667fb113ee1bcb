/*
 * Holds ids linking a bank and a credit, plus two strings; Comision is a string, so any numeric
 * use requires the caller to parse it.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CuentasDTO
    {
        public int BancoId { get; set; }
        public string Comision { get; set; }
        public string Concepto { get; set; }
        public int CreditoId { get; set; }
        public int CuentasId { get; set; }
    }
}
