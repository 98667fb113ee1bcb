using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class ResenaBienServicio
    {
        public int ResenaBienServicioId { get; set; }
        public int BienServicioId { get; set; }
    }
}
