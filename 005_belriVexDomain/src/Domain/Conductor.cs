/*
 * Driver record with licence and document numbers, a phone and an Estado string, stamped with the
 * creating user id and creation time. GuiaRemision references it through ConductorId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Conductor
    {
        public int ConductorId { get; set; }
        public string NumeroLicencia { get; set; }
        public string Nombre { get; set; }
        public string NumeroDocumento { get; set; }
        public string Telefono { get; set; }
        public string Estado { get; set; }
        public int UsuarioCreacionId { get; set; }
        public DateTime FechaCreacion { get; set; }
    }
}
