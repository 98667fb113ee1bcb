/*
 * Document type and number as strings, used by GuiaRemisionStore.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class DocumentoRelacionado
    {
        public string NroDocumento { get; set; }
        public string TipoDocumento { get; set; }
    }
}
