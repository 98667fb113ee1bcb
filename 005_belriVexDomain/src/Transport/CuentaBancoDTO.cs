/*
 * Carries a bank account with its bank, company and currency references and several balance
 * figures. SaldoInicial, SaldoActual, SaldoDisponible and TotalCheque are independent stored
 * decimals, and nothing here derives one from the others.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CuentaBancoDTO
    {
        public string Asesor { get; set; }
        public BancoDTO BancoDTO { get; set; }
        public int BancoId { get; set; }
        public int CuentaBancoId { get; set; }
        public EmpresaDTO EmpresaDTO { get; set; }
        public int EmpresaId { get; set; }
        public MonedaDTO MonedaDTO { get; set; }
        public int MonedaId { get; set; }
        public string NumeroCuenta { get; set; }
        public string NumeroCuentaCi { get; set; }
        public decimal SaldoActual { get; set; }
        public decimal SaldoDisponible { get; set; }
        public decimal SaldoInicial { get; set; }
        public string Telefono { get; set; }
        /// <summary>
        /// A stored decimal that defaults to zero when not set.
        /// </summary>
        public decimal TipoCambio { get; set; }
        public decimal TotalCheque { get; set; }
    }
}
