using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class PlanContableDTO
    {
        public string Codigo { get; set; }
        public string Estado { get; set; }
        public string Nombre { get; set; }
        // The account as the lookups and grids show it: code-name, as BienAlmacenService builds it.
        public string PlanContable { get { return Codigo + "-" + Nombre; } }
        public int PlanContableId { get; set; }
    }
}
