/*
 * Holds one note type's code, description and key, and it is nested in OrdenDTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoNotaDTO
    {
        public string Codigo { get; set; }
        public int TipoNotaId { get; set; }
        public string Descripcion { get; set; }
    }
}
