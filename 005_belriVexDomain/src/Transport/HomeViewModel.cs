/*
 * Holds one string, Aperturado, for the home view; no values are enforced.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class HomeViewModel
    {
        public string Aperturado { get; set; }
    }
}
