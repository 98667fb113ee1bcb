using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ParametroSistemaDTO
    {
        public string Codigo { get; set; }
        public decimal ValorCadena { get; set; }
        public decimal ValorNumerico { get; set; }
    }
}
