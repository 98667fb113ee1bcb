/*
 * Entity carrying only its key, MarcaVehiculoId, and no other data.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class MarcaVehiculo
    {
        public int MarcaVehiculoId { get; set; }
    }
}
