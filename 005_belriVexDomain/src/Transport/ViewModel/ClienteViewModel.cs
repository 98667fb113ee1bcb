/*
 * Holds one party's printable contact block: its name, document number, address, phone, logo,
 * website and email. EntidadViewModel uses it for both the client and the company.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.ViewModel
{
    public class ClienteViewModel
    {
        public string RazonSocial { get; set; }
        public string NumeroDocumento { get; set; }
        public string Direccion { get; set; }
        public string Telefono { get; set; }
        public string LogoTipo { get; set; }
        public string WebSite { get; set; }
        public string Correo { get; set; }
    }
}
