/*
 * Carries a rating band from Inicio to Final; nothing here checks that Inicio does not exceed
 * Final.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CalificacionDTO
    {
        public int CalificacionId { get; set; }
        public decimal Inicio { get; set; }
        public decimal Final { get; set; }
    }
}
