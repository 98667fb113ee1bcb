/*
 * Flat record of integers only: its own key, two reference ids with no navigation properties, a
 * sort position in Orden and a Contador counter.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class NivelCalifica
    {
        public int NivelCalificaId { get; set; }
        public int BienServicioId { get; set; }
        public int CalificacionId { get; set; }
        public int Orden { get; set; }
        public int Contador { get; set; }
    }
}
