/*
 * Attribute record holding just an AtributoId key and a Nombre.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Atributo
    {
        public int AtributoId { get; set; }
        public string Nombre { get; set; }
    }
}
