/*
 * Carries a sale form as a code, an integer id and a name; FormaCancelacionDTO references it.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class FormaVentaDTO
    {
        public string Codigo { get; set; }
        public int FormaVentaId { get; set; }
        public string Nombre { get; set; }
    }
}
