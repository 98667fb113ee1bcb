/*
 * Carries an attribute's id and name for transport.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class AtributoDTO
    {
        public int AtributoId { get; set; }
        public string Nombre { get; set; }
    }
}
