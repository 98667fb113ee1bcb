/*
 * Defines a ticket raised for a Cliente and classified by EstadoTicket, Prioridad and TipoTicket,
 * each held both as a reference and as an id, with its dates and notes.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Ticket
    {
        public int TicketId { get; set; }
        public virtual Cliente Cliente { get; set; }
        public int ClienteId { get; set; }
        public string Estado { get; set; }
        public virtual EstadoTicket EstadoTicket { get; set; }
        public int EstadoTicketId { get; set; }
        /// <summary>
        /// Nullable, so an unmodified ticket can hold null here, while FechaEmision always has a
        /// value.
        /// </summary>
        public DateTime? FechaModificacion { get; set; }
        public virtual Prioridad Prioridad { get; set; }
        public int PrioridadId { get; set; }
        public virtual TipoTicket TipoTicket { get; set; }
        public int TipoTicketId { get; set; }
        public DateTime FechaEmision { get; set; }
        public string Observacion { get; set; }
    }
}
