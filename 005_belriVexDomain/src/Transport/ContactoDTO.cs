/*
 * Carries a client contact with its area as both AreaId and a nested AreaDTO; the two are set
 * independently and nothing keeps them in step.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ContactoDTO
    {
        /// <summary>
        /// May be null even when AreaId is non-zero, so readers cannot rely on it being filled.
        /// </summary>
        public AreaDTO AreaDTO { get; set; }
        public int AreaId { get; set; }
        public string CelularContacto { get; set; }
        public int ClienteId { get; set; }
        public int ContactoId { get; set; }
        public string DireccionContacto { get; set; }
        public string EmailContacto { get; set; }
        public string Estado { get; set; }
        public string NombreContacto { get; set; }
        public string NumeroDocumentoContacto { get; set; }
        public string TelefonoContacto { get; set; }
    }
}
