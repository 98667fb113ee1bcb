/*
 * Links a BienServicio to a MovimientoAlmacen and records lot and serial numbers with creation,
 * entry and expiry dates.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class BienControl
    {
        public int BienControlId { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public int BienServicioId { get; set; }
        public DateTime FechaCreacion { get; set; }
        /// <summary>
        /// All three dates are non-nullable, so an unset one is DateTime.MinValue.
        /// </summary>
        public DateTime FechaExpira { get; set; }
        public DateTime FechaIngreso { get; set; }
        public virtual MovimientoAlmacen MovimientoAlmacen { get; set; }
        public int MovimientoAlmacenId { get; set; }
        public string NumeroLote { get; set; }
        public string NumeroSerie { get; set; }
    }
}
