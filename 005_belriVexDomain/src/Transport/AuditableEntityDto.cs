/*
 * Base class that gives derived transport types, such as ClienteDTO, a shared Estado string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class AuditableEntityDto
    {
        public string Estado { get; set; }
    }
}
