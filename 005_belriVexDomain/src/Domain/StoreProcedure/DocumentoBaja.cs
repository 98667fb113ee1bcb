/*
 * One entry of a ComunicacionBajaStore: document type, series and correlative as text, a reason
 * and an int id.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class DocumentoBaja
    {
        public string Correlativo { get; set; }
        public int Id { get; set; }
        public string MotivoBaja { get; set; }
        public string Serie { get; set; }
        public string TipoDocumento { get; set; }
    }
}
