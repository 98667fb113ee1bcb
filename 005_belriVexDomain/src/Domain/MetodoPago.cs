/*
 * Payment method saved for a client and typed by a required TipoMetodo. Its creation, modification
 * and expiry dates are all non-nullable, so they always hold a value.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class MetodoPago
    {
        public int MetodoPagoId { get; set; }
        public int ClienteId { get; set; }
        public string Estado { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaModificacion { get; set; }
        public string Nombre { get; set; }
        public virtual TipoMetodo TipoMetodo { get; set; }
        public int TipoMetodoId { get; set; }
        public DateTime FechaExpira { get; set; }
    }
}
