/*
 * Holds one tax type's code, name and key, and OrdenItemDTO references it optionally.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoImpuestoDTO
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public int TipoImpuestoId { get; set; }
    }
}
