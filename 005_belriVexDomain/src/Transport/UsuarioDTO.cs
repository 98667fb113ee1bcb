using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class UsuarioDTO
    {
        public PersonalDTO PersonalDTO { get; set; }
        public string UserName { get; set; }
    }
}
