/*
 * Declares a TipoUsuario record whose only member is its id.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoUsuario
    {
        public int TipoUsuarioId { get; set; }
    }
}
