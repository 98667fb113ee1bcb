/*
 * Carries a tracked batch of an item: lot and serial numbers, quantity, entry, creation and expiry
 * dates, a day count, a status letter and text, with the item and the warehouse movement nested.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class BienControlDTO
    {
        public int BienControlId { get; set; }
        public BienServicioDTO BienServicioDTO { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        /// <summary>
        /// Dias is stored, not computed from the dates here.
        /// </summary>
        public int Dias { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaExpira { get; set; }
        public DateTime FechaIngreso { get; set; }
        public string LetraEstado { get; set; }
        public MovimientoAlmacenDTO MovimientoAlmacenDTO { get; set; }
        public string NumeroLote { get; set; }
        public string NumeroSerie { get; set; }
        public string TextoEstado { get; set; }
    }
}
