/*
 * Holds one ticket for a client, with its observation and issue date, classified by status,
 * priority and type. Each classification appears as a non-nullable key, which reads zero when
 * unset, and as an optional nested DTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TicketDTO
    {
        public int ClienteId { get; set; }
        public EstadoTicketDTO EstadoTicketDTO { get; set; }
        public int EstadoTicketId { get; set; }
        public DateTime FechaEmision { get; set; }
        public string Observacion { get; set; }
        public PrioridadDTO PrioridadDTO { get; set; }
        public int PrioridadId { get; set; }
        public int TicketId { get; set; }
        public TipoTicketDTO TipoTicketDTO { get; set; }
        public int TipoTicketId { get; set; }
    }
}
