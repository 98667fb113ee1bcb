/*
 * Holds a single int, Control, and no other data.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MovimientoAlmacenBienDTO
    {
        public int Control { get; set; }
    }
}
