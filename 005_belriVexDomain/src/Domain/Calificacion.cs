/*
 * Holds a range as two decimals, Inicio and Final, and no order between them is enforced here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Calificacion
    {
        public int CalificacionId { get; set; }
        public decimal Inicio { get; set; }
        public decimal Final { get; set; }
    }
}
