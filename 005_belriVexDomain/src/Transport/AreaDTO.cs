/*
 * Carries an area's id and name for transport.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class AreaDTO
    {
        public int AreaId { get; set; }
        public string Nombre { get; set; }
    }
}
