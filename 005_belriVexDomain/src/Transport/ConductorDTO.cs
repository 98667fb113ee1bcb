/*
 * Carries a driver record as plain auto-properties; nothing here validates the document, license
 * or phone strings.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ConductorDTO
    {
        public int ConductorId { get; set; }
        public string EditAction { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// Not nullable, so an unset creation date reads as DateTime.MinValue.
        /// </summary>
        public DateTime FechaCreacion { get; set; }
        public string Nombre { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroLicencia { get; set; }
        public string Telefono { get; set; }
        public int UsuarioCreacionId { get; set; }
    }
}
