/*
 * Links a period id to a Sucursal, with a free-text state; PeriodoId has no navigation property
 * here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class PeriodoEmpresa
    {
        public int PeriodoEmpresaId { get; set; }
        public string Estado { get; set; }
        public int PeriodoId { get; set; }
        public virtual Sucursal Sucursal { get; set; }
        public int SucursalId { get; set; }
    }
}
