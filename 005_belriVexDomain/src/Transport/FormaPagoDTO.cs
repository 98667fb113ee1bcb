/*
 * Carries a payment form with code, name, description, state and period fields. Periodo and
 * TipoPeriodo are strings, so any arithmetic on the period requires the caller to parse them.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class FormaPagoDTO
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
        public int FormaPagoId { get; set; }
        public string Nombre { get; set; }
        public string Periodo { get; set; }
        public string Tipo { get; set; }
        public string TipoPeriodo { get; set; }
    }
}
