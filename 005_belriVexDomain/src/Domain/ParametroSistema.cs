/*
 * Named parameter with a code and three value slots: text, a nullable date and a nullable decimal;
 * slots not used stay null.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class ParametroSistema
    {
        public int ParametroSistemaId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public string ValorCadena { get; set; }
        public DateTime? ValorFecha { get; set; }
        public decimal? ValorNumerico { get; set; }
    }
}
