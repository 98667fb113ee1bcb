/*
 * Menu entry with an area, status, URL, image path and sort Orden; a nullable MenuPadreId can
 * point at another entry.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Menus
    {
        public string Area { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// Needed because MenuId does not follow the MenusId key naming convention.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public int MenuId { get; set; }
        public string Nombre { get; set; }
        public int Orden { get; set; }
        public string Url { get; set; }
        public int? MenuPadreId { get; set; }
        public string RutaImagen { get; set; }
    }
}
