/*
 * Holds one role's key, code, name and status, with the status kept as a string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class RolDTO
    {
        public string Codigo { get; set; }
        public string Estado { get; set; }
        public string Nombre { get; set; }
        public int RolId { get; set; }
    }
}
