using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Contacto
    {
        public int ContactoId { get; set; }
    }
}
