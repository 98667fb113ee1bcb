/*
 * Code and name record under a Departamento, reachable both through the navigation property and
 * through DepartamentoId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Provincia
    {
        public int ProvinciaId { get; set; }
        public int DepartamentoId { get; set; }
        public virtual Departamento Departamento { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
