/*
 * Carries a client's payment method with its type reference, state and expiry; FechaExpira is not
 * nullable, so an unset expiry reads as DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MetodoPagoDTO
    {
        public int ClienteId { get; set; }
        public string Estado { get; set; }
        public DateTime FechaExpira { get; set; }
        public int MetodoPagoId { get; set; }
        public string Nombre { get; set; }
        public int TipoMetodoId { get; set; }
        public TipoMetodoDTO TipoMetodoDTO { get; set; }
    }
}
