/*
 * Participant row linking a Cliente, exposed as Proveedor, to a Sorteo; the Sorteo link has no id
 * property in this class.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class SorteoItem
    {
        public int SorteoItemId { get; set; }
        public virtual Cliente Proveedor { get; set; }
        public virtual Sorteo Sorteo { get; set; }
        public int ClienteId { get; set; }
    }
}
