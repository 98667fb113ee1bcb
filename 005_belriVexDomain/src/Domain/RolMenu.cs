/*
 * Join row linking one Rol to one Menus entry, with Lectura and Escritura flags held as strings
 * rather than booleans.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class RolMenu
    {
        public int RolMenuId { get; set; }
        /// <summary>
        /// Binds the Menu navigation explicitly to MenuId, since its type is Menus rather than
        /// Menu.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("MenuId")]
        public virtual Menus Menu { get; set; }
        public int MenuId { get; set; }
        public virtual Rol Rol { get; set; }
        public int RolId { get; set; }
        public string Lectura { get; set; }
        public string Escritura { get; set; }
    }
}
