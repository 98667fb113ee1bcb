/*
 * Links one user to one role through keys, each paired with an optional nested DTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class UsuarioRolDTO
    {
        public RolDTO RolDTO { get; set; }
        public int RolId { get; set; }
        public UsuarioDTO UsuarioDTO { get; set; }
        public int UsuarioId { get; set; }
    }
}
