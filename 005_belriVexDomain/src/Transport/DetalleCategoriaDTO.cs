/*
 * Carries a category detail that references both CategoriaId and SubCategoriaId. Only the
 * subcategory has a nested DTO, and nothing here checks that the two ids agree.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class DetalleCategoriaDTO
    {
        public int CategoriaId { get; set; }
        public int DetalleCategoriaId { get; set; }
        public string Estado { get; set; }
        public string Nombre { get; set; }
        public SubCategoriaDTO SubCategoriaDTO { get; set; }
        public int SubCategoriaId { get; set; }
    }
}
