/*
 * Four address strings, used for the start and arrival points of a GuiaRemisionStore.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class Direccion
    {
        public string DireccionCompleta { get; set; }
        public string DireccionReporte { get; set; }
        public string Fiscal { get; set; }
        public string Ubigeo { get; set; }
    }
}
