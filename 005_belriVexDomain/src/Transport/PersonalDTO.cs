using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class PersonalDTO
    {
        public string Apellidos { get; set; }
        public string Nombres { get; set; }
        public int PersonalId { get; set; }
    }
}
