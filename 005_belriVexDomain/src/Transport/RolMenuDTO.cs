/*
 * Links one role to one menu through keys and optional nested DTOs. The read, write and check
 * flags are carried as strings rather than booleans.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class RolMenuDTO
    {
        public string Escritura { get; set; }
        public string EstadoCheck { get; set; }
        public string Lectura { get; set; }
        public MenuDTO MenuDTO { get; set; }
        public int MenuId { get; set; }
        public RolDTO RolDTO { get; set; }
        public int RolId { get; set; }
        public int RolMenuId { get; set; }
    }
}
