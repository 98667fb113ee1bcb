/*
 * Carries tax, warehouse, currency and price-type keys along with data, row and pasarela strings.
 * All names are camelCase except ImpuestoId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.ViewModel
{
    public class BienPrecioViewModel
    {
        public int ImpuestoId { get; set; }
        public int almacenId { get; set; }
        public string data { get; set; }
        public int monedaId { get; set; }
        public string pasarela { get; set; }
        public string row { get; set; }
        public int tipoPrecioId { get; set; }
    }
}
