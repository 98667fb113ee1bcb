/*
 * Holds one branch's name and key, with an optional nested company DTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SucursalDTO
    {
        public string Nombre { get; set; }
        public EmpresaDTO EmpresaDTO { get; set; }
        public int SucursalId { get; set; }
    }
}
