/*
 * Carries one summary document: issuer, issue and reference dates as strings, an id, a type and
 * its grouped summary lines.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class ResumenDiarioStore
    {
        public Contribuyente Emisor { get; set; }
        public string FechaEmision { get; set; }
        public string FechaReferencia { get; set; }
        public string IdDocumento { get; set; }
        /// <summary>
        /// Empty list by default, so groups can be appended without a null check.
        /// </summary>
        public List<GrupoResumenNuevo> Resumenes { get; set; } = new List<GrupoResumenNuevo>();
        public string TipoDocumento { get; set; }
    }
}
