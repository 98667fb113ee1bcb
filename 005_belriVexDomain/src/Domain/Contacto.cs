/*
 * Contact person of a client. The Area link is required because AreaId is a plain int, and
 * ClienteId ties the row back to the Cliente.Contacto collection. A CotizacionRequerimiento can
 * also reference one contact.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Contacto
    {
        public int ContactoId { get; set; }
        public int AreaId { get; set; }
        public virtual Area Area { get; set; }
        public string CelularContacto { get; set; }
        public int ClienteId { get; set; }
        public string DireccionContacto { get; set; }
        public string EmailContacto { get; set; }
        public string Estado { get; set; }
        public string NombreContacto { get; set; }
        public string NumeroDocumentoContacto { get; set; }
        public string TelefonoContacto { get; set; }
    }
}
