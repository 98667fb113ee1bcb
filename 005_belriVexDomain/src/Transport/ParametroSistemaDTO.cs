/*
 * Holds one system parameter looked up by Codigo, with separate slots for a text value and a
 * numeric value.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ParametroSistemaDTO
    {
        public string Codigo { get; set; }
        public string ValorCadena { get; set; }
        public decimal ValorNumerico { get; set; }
    }
}
