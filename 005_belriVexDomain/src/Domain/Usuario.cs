/*
 * Defines a login account tied to one Personal, with user name, password, status, roles through
 * UsuarioRol rows and an optional Almacen.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Usuario
    {
        public int UsuarioId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public virtual Personal Personal { get; set; }
        public int PersonalId { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// Nullable, so an account may have no Almacen.
        /// </summary>
        public int? AlmacenId { get; set; }
        public virtual Almacen Almacen { get; set; }
        public virtual ICollection<UsuarioRol> UsuarioRol { get; set; }
    }
}
