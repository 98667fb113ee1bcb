/*
 * Person record with an id and names and surnames held as separate strings.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Personal
    {
        public int PersonalId { get; set; }
        public string Nombres { get; set; }
        public string Apellidos { get; set; }
    }
}
