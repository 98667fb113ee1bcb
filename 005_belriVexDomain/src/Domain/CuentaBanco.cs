/*
 * Bank account of a company in one currency. Account numbers are strings, so leading zeros and
 * separators are kept as entered. The initial, current and available balances and TotalCheque are
 * independent stored decimals, and no logic here derives one from another.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class CuentaBanco
    {
        public int CuentaBancoId { get; set; }
        public string Asesor { get; set; }
        public virtual Banco Banco { get; set; }
        public int BancoId { get; set; }
        public virtual Empresa Empresa { get; set; }
        public virtual Moneda Moneda { get; set; }
        public int MonedaId { get; set; }
        public string NumeroCuenta { get; set; }
        public string NumeroCuentaCi { get; set; }
        public decimal SaldoActual { get; set; }
        public decimal SaldoDisponible { get; set; }
        public decimal SaldoInicial { get; set; }
        public string Telefono { get; set; }
        public decimal TotalCheque { get; set; }
        public int EmpresaId { get; set; }
    }
}
