/*
 * Defines a branch of one Empresa, with a name and its PeriodoEmpresa records, a collection that
 * stays null until set.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Sucursal
    {
        public int SucursalId { get; set; }
        public virtual Empresa Empresa { get; set; }
        public int EmpresaId { get; set; }
        public string Nombre { get; set; }
        public virtual ICollection<PeriodoEmpresa> PeriodoEmpresa { get; set; }
    }
}
