/*
 * Holds one method type's name and key, plus a second text value in TipoMetodoVar.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoMetodoDTO
    {
        public string Nombre { get; set; }
        public int TipoMetodoId { get; set; }
        public string TipoMetodoVar { get; set; }
    }
}
