/*
 * Carries a category's id, code, name and status string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CategoriaDTO
    {
        public int CategoriaId { get; set; }
        public string Codigo { get; set; }
        public string Estado { get; set; }
        public string Nombre { get; set; }
    }
}
