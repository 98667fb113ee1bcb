/*
 * Holds one subcategory's name, image and status, tied to its parent category through a key and an
 * optional nested DTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SubCategoriaDTO
    {
        public CategoriaDTO CategoriaDTO { get; set; }
        public int CategoriaId { get; set; }
        public string Estado { get; set; }
        public string Imagen { get; set; }
        public string Nombre { get; set; }
        public int SubCategoriaId { get; set; }
    }
}
