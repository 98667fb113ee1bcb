/*
 * Dated entry for one Cliente whose lines are AsientoItem records.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Asiento
    {
        public int AsientoId { get; set; }
        /// <summary>
        /// The collection has no initializer, so it is null until assigned.
        /// </summary>
        public virtual ICollection<AsientoItem> AsientoItem { get; set; }
        public virtual Cliente Cliente { get; set; }
        public int ClienteId { get; set; }
        public DateTime FechaEmision { get; set; }
        public string Descripcion { get; set; }
    }
}
