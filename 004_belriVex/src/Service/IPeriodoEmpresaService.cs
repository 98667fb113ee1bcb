/*
 * Extends IEntityServiceBase for PeriodoEmpresaDTO with a single listing that takes its filters as
 * a name-to-value dictionary.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    public interface IPeriodoEmpresaService : IEntityServiceBase<PeriodoEmpresaDTO>
    {
        IEnumerable<PeriodoEmpresaDTO> ListarPeriodoEmpresa(Dictionary<string, object> parameters);
    }
}
