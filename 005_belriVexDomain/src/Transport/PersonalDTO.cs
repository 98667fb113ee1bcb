/*
 * Holds one staff member's surnames, given names, numeric key, user name and password, all as
 * plain settable values for transfer between layers.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class PersonalDTO
    {
        public string Apellidos { get; set; }
        public string Nombres { get; set; }
        public int PersonalId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
