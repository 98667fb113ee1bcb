/*
 * Carries a group as an integer id, a name and an image string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class GrupoDTO
    {
        public int GrupoId { get; set; }
        public string Imagen { get; set; }
        public string Nombre { get; set; }
    }
}
