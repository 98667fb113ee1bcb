/*
 * Holds one country's display name and numeric key for transfer between layers.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class PaisDTO
    {
        public string Nombre { get; set; }
        public int PaisId { get; set; }
    }
}
