/*
 * Carries the data for sending one document: its codes and description, links to a warehouse and
 * to an order, and the locations of its PDF and XML. All of these are stored as strings, with no
 * checks.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class EnvioDocumentoDTO
    {
        public AlmacenDTO AlmacenDto { get; set; }
        public int AlmacenId { get; set; }
        public string Codigo { get; set; }
        public string CodigoDocumento { get; set; }
        public string Descripcion { get; set; }
        public int OrdenId { get; set; }
        public string UrlPdf { get; set; }
        public string UrlXml { get; set; }
        public OrdenDTO OrdenDTO { get; set; }
    }
}
