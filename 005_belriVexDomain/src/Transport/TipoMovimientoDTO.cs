/*
 * Holds one movement type's code, name and key, and OrdenDTO references it through a nullable key.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoMovimientoDTO
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public int TipoMovimientoId { get; set; }
    }
}
