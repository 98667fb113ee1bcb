/*
 * Pairs one good or service with one warehouse through keys and optional nested DTOs, and adds a
 * string status.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TopProductoDto
    {
        public AlmacenDTO AlmacenDto { get; set; }
        public int AlmacenId { get; set; }
        public BienServicioDTO BienServicioDto { get; set; }
        public int BienServicioId { get; set; }
        public string Estado { get; set; }
        public int TopProductoId { get; set; }
    }
}
