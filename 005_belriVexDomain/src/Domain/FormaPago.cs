/*
 * Payment-form catalog entry. Periodo is an integer paired with the TipoPeriodo string, and Tipo
 * and Estado are strings that are not checked here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class FormaPago
    {
        public int FormaPagoId { get; set; }
        public string Codigo { get; set; }
        public string Estado { get; set; }
        public string Nombre { get; set; }
        public int Periodo { get; set; }
        public string Tipo { get; set; }
        public string TipoPeriodo { get; set; }
        public string Descripcion { get; set; }
    }
}
