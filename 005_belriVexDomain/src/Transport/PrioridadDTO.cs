/*
 * Holds one priority level's name and numeric key, as TicketDTO references it.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class PrioridadDTO
    {
        public string Nombre { get; set; }
        public int PrioridadId { get; set; }
    }
}
