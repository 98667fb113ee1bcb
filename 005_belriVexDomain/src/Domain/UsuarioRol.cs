using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class UsuarioRol
    {
        public int UsuarioRolId { get; set; }
    }
}
