/*
 * Holds one operation type's code, name and key, and it is nested in OrdenDTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoOperacionDTO
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public int TipoOperacionId { get; set; }
    }
}
