/*
 * Carries an operation as an integer id and a name, tied to a module by ModuloId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class OperacionDTO
    {
        public int ModuloId { get; set; }
        public string Nombre { get; set; }
        public int OperacionId { get; set; }
    }
}
