/*
 * Module lookup row with a name and an image string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Modulo
    {
        public int ModuloId { get; set; }
        public string Imagen { get; set; }
        public string Nombre { get; set; }
    }
}
