/*
 * Month row with a Codigo and an Estado string, required by warehouse movements and their saldo
 * rows.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class MesContable
    {
        public int MesContableId { get; set; }
        public string Codigo { get; set; }
        public string Estado { get; set; }
    }
}
