/*
 * Holds one document series number as text, together with its key.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SerieDTO
    {
        public string NumeroSerie { get; set; }
        public int SerieId { get; set; }
    }
}
