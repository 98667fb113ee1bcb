/*
 * Lookup row naming a ticket state by id and Nombre.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class EstadoTicket
    {
        public int EstadoTicketId { get; set; }
        public string Nombre { get; set; }
    }
}
