/*
 * Defines a lookup of TipoTicket values, each an id and a name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoTicket
    {
        public int TipoTicketId { get; set; }
        public string Nombre { get; set; }
    }
}
