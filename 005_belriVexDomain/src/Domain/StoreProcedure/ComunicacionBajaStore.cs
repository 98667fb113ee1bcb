/*
 * Groups DocumentoBaja entries under one issuer and header; Bajas starts as an empty list, so
 * entries can be added directly.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class ComunicacionBajaStore
    {
        public List<DocumentoBaja> Bajas { get; set; } = new List<DocumentoBaja>();
        public Contribuyente Emisor { get; set; }
        public string FechaEmision { get; set; }
        public string FechaReferencia { get; set; }
        public string IdDocumento { get; set; }
        public string TipoDocumento { get; set; }
    }
}
