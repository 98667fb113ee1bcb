/*
 * Holds one dated balance header for a client, with its lines in saldoItemDTOs. That list has no
 * initializer and stays null until assigned, and SaldoItemDTO.SaldoId links each line back to the
 * header.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SaldoDTO
    {
        public ClienteDTO ClienteDTO { get; set; }
        public int ClienteId { get; set; }
        public string Descripcion { get; set; }
        public DateTime FechaEmision { get; set; }
        public int SaldoId { get; set; }
        public List<SaldoItemDTO> saldoItemDTOs { get; set; }
        public DateTime FechaCreacion { get; set; }
    }
}
