/*
 * Area record holding just an AreaId key and a Nombre.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Area
    {
        public int AreaId { get; set; }
        public string Nombre { get; set; }
    }
}
