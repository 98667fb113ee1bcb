/*
 * Carries one menu entry with its parent link, ordering, URL and image path.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MenuDTO
    {
        public string Area { get; set; }
        public string EditAction { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// MenuId and MenuPadreId are nullable, so an entry may carry no id and no parent; Orden is
        /// a plain int that defaults to zero.
        /// </summary>
        public int? MenuId { get; set; }
        public int? MenuPadreId { get; set; }
        public string Nombre { get; set; }
        public int Orden { get; set; }
        public string RutaImagen { get; set; }
        public string Url { get; set; }
    }
}
