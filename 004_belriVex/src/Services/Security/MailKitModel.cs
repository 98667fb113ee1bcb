/*
 * Data-only model that groups issuer and client details, document number, series, type and issue
 * date, sender and recipient addresses and titles, subject, HTML and text bodies, SMTP login,
 * server and port, and PDF and XML links. It has no behavior and every member is a settable
 * property. PuertoSmtp is held as a string, so any consumer must parse it to get a number.
 */
namespace belriVex.Services.Security
{
    public class MailKitModel
    {
        public string RequestId { get; set; }
        public string NumeroDocumentoEmisor { get; set; }
        public string NombreEmpresaEmisor { get; set; }
        public string PaginaWeb { get; set; }
        public string UrlLogo { get; set; }
        public string NombreCliente { get; set; }
        public string NumeroDocumento { get; set; }
        public string Codigo { get; set; }
        public string NumeroSerie { get; set; }
        public string TipoDocumento { get; set; }
        public string FechaEmision { get; set; }
        public string FromAddress { get; set; }
        public string FromAdressTitle { get; set; }
        public string ToAdressTitle { get; set; }
        public string ToEmailAddress { get; set; }
        public string ToEmailAddressLst { get; set; }
        public string Subject { get; set; }
        public string BodyHtml { get; set; }
        public string BodyText { get; set; }
        /// <summary>
        /// A plain int with no bounds enforced here; it is 0 on a new instance.
        /// </summary>
        public int RetryCount { get; set; }
        public string Usuario { get; set; }
        public string Contrasena { get; set; }
        public string ServerSmtp { get; set; }
        public string PuertoSmtp { get; set; }

        public string UrlPdf { get; set; }
        public string UrlXml { get; set; }
    }
}
