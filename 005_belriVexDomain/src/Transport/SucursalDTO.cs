using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SucursalDTO
    {
        public string Nombre { get; set; }
    }
}
