/*
 * Plain catalog record for a category, with a numeric key, a code, a display name and an Estado
 * string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Categoria
    {
        public int CategoriaId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public string Estado { get; set; }
    }
}
