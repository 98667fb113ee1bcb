/*
 * Assigns one Rol to one Usuario as a row with its own Estado string; a user gains several roles
 * through several such rows.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class UsuarioRol
    {
        public int UsuarioRolId { get; set; }
        public int UsuarioId { get; set; }
        public virtual Usuario Usuario { get; set; }
        public int RolId { get; set; }
        public virtual Rol Rol { get; set; }
        public string Estado { get; set; }
    }
}
