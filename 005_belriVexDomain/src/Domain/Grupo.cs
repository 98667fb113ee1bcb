/*
 * Lookup row for a group, with a name and an image string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Grupo
    {
        public int GrupoId { get; set; }
        public string Imagen { get; set; }
        public string Nombre { get; set; }
    }
}
