/*
 * Holds accumulated and final score balances for one client key. The nested client object is named
 * ProveedorDTO but is typed as ClienteDTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SaldoPuntajeDTO
    {
        public int ClienteId { get; set; }
        public ClienteDTO ProveedorDTO { get; set; }
        public decimal SaldoAcumu { get; set; }
        public decimal SaldoFinal { get; set; }
        public int SaldoPuntajeId { get; set; }
    }
}
