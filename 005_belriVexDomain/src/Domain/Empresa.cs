/*
 * Company record holding its tax id, contact and address data. It also holds mail settings (SMTP
 * server, port, SSL flag, sender, alias and credentials) and document settings: UsuarioSol and
 * ClaveSol, the RutaXml, RutaPdf, RutaCrd and RutaFirma paths, and the certificate with its
 * password. A nullable EmpresaPadreId can point at another company.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Empresa
    {
        public int EmpresaId { get; set; }
        public string NumeroRuc { get; set; }
        public bool Online { get; set; }
        public virtual DocumentoIdentidad DocumentoIdentidad { get; set; }
        public int? DocumentoIdentidadId { get; set; }
        public virtual Distrito Distrito { get; set; }
        public int? DistritoId { get; set; }
        public string RazonSocial { get; set; }
        public string Direccion { get; set; }
        public string Telefono { get; set; }
        public string Logo { get; set; }
        public string PaginaWeb { get; set; }
        public string Correo { get; set; }
        public string Nombre { get; set; }
        public string Urbanizacion { get; set; }
        public string Usuario { get; set; }
        public string CorreoRemitente { get; set; }
        public string AliasCorreo { get; set; }
        public string Contrasena { get; set; }
        public string ServerSmtp { get; set; }
        /// <summary>
        /// Kept as a string, so any numeric conversion happens wherever the port is used.
        /// </summary>
        public string PuertoSmtp { get; set; }
        public bool SeguridadSsl { get; set; }
        public string UsuarioSol { get; set; }
        public string ClaveSol { get; set; }
        public string RutaXml { get; set; }
        public string RutaPdf { get; set; }
        public string RutaCrd { get; set; }
        public string RutaFirma { get; set; }
        public string Certificado { get; set; }
        public string ContrasenaFirma { get; set; }
        public int? EmpresaPadreId { get; set; }
    }
}
