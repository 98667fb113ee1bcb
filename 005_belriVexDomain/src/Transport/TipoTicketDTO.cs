/*
 * Holds one ticket type's name and key, and it is nested in TicketDTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoTicketDTO
    {
        public string Nombre { get; set; }
        public int TipoTicketId { get; set; }
    }
}
