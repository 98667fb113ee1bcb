/*
 * Holds one good type's numeric key and display name for transfer.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoBienDTO
    {
        public int TipoBienId { get; set; }
        public string Nombre { get; set; }
    }
}
