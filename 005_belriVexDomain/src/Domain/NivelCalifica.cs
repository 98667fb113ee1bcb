using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class NivelCalifica
    {
        public int NivelCalificaId { get; set; }
        public int BienServicioId { get; set; }
    }
}
