/*
 * Currency lookup with a code, name and symbol, required by quotations, bank accounts and
 * warehouse movements.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Moneda
    {
        public int MonedaId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public string Simbolo { get; set; }
    }
}
