/*
 * Defines a subcategory that belongs to one Categoria, held both as a reference and as
 * CategoriaId, with a name, status and image.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class SubCategoria
    {
        public int SubCategoriaId { get; set; }
        public virtual Categoria Categoria { get; set; }
        public int CategoriaId { get; set; }
        public string Nombre { get; set; }
        public string Estado { get; set; }
        public string Imagen { get; set; }
    }
}
