using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Libro
    {
        public int LibroId { get; set; }
        public virtual PlanContable PlanContable { get; set; }
    }
}
