/*
 * Defines a named table entry with a code and a Formato string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Tabla
    {
        public int TablaId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public string Formato { get; set; }
    }
}
