/*
 * Entity shape carrying only an integer identifier, with no other data or behavior.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Opciones
    {
        public int OpcionesId { get; set; }
    }
}
