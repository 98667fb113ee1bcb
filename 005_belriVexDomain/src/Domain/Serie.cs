using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Serie
    {
        public int SerieId { get; set; }
        public int AlmacenId { get; set; }
    }
}
