using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Conductor
    {
        public int ConductorId { get; set; }
        public string NumeroLicencia { get; set; }
    }
}
