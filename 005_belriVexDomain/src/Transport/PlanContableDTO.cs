using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class PlanContableDTO
    {
        public string Codigo { get; set; }
        public string Estado { get; set; }
        public string Nombre { get; set; }
        public string PlanContable { get; set; }
        public int PlanContableId { get; set; }
    }
}
