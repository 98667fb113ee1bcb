/*
 * Address of a client placed in a required Distrito, with Fiscal and Estado kept as strings.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class DireccionCliente
    {
        /// <summary>
        /// Needed because DireccionId does not follow the DireccionClienteId key naming convention.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public int DireccionId { get; set; }
        public int ClienteId { get; set; }
        public string Fiscal { get; set; }
        public string NombreDireccion { get; set; }
        public int DistritoId { get; set; }
        public virtual Distrito Distrito { get; set; }
        public string Referencia { get; set; }
        public string Estado { get; set; }
    }
}
