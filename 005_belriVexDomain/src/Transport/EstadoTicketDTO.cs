/*
 * Carries a ticket state as a name and an integer id, nothing more.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class EstadoTicketDTO
    {
        public string Nombre { get; set; }
        public int EstadoTicketId { get; set; }
    }
}
