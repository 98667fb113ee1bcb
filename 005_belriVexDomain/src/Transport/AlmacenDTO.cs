/*
 * Carries a store's id, name and address, and the branch it belongs to as a nested SucursalDTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class AlmacenDTO
    {
        public int AlmacenId { get; set; }
        public string Direccion { get; set; }
        public string Nombre { get; set; }
        public SucursalDTO SucursalDTO { get; set; }
    }
}
