/*
 * Links one Personal to one Sucursal as a row of its own; nothing here stops the same pair from
 * being stored twice.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class SucursalPersonal
    {
        public int SucursalPersonalId { get; set; }
        public virtual Personal Personal { get; set; }
        public int PersonalId { get; set; }
        public virtual Sucursal Sucursal { get; set; }
        public int SucursalId { get; set; }
    }
}
