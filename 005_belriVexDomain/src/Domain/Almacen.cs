/*
 * Warehouse record with a name and an address, tied to one Sucursal through SucursalId and the
 * virtual Sucursal reference.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Almacen
    {
        public int AlmacenId { get; set; }
        public string Nombre { get; set; }
        public virtual Sucursal Sucursal { get; set; }
        public int SucursalId { get; set; }
        public string Direccion { get; set; }
    }
}
