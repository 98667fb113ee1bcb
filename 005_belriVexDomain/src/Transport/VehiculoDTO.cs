/*
 * Holds one vehicle's plate number, brand, Constancia text and numeric key.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class VehiculoDTO
    {
        public string Constancia { get; set; }
        public string Marca { get; set; }
        public string NumeroPlaca { get; set; }
        public int VehiculoId { get; set; }
    }
}
