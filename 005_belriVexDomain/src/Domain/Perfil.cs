/*
 * Record with an integer id and a name, with no other data or behavior.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Perfil
    {
        public int PerfilId { get; set; }
        public string Nombre { get; set; }
    }
}
