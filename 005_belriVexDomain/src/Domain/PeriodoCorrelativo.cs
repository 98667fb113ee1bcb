/*
 * Integer Correlativo counter kept for one pair of PeriodoEmpresa and Tabla, each given as
 * navigation plus id; nothing in this class increments it.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class PeriodoCorrelativo
    {
        public int PeriodoCorrelativoId { get; set; }
        public virtual PeriodoEmpresa PeriodoEmpresa { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public virtual Tabla Tabla { get; set; }
        public int Correlativo { get; set; }
        public int TablaId { get; set; }
    }
}
