using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// Company periods, over the generic repository (PeriodoEmpresa has no repository of its own).
    /// </summary>
    public class PeriodoEmpresaService : EntityService<PeriodoEmpresaDTO, PeriodoEmpresa>, IPeriodoEmpresaService
    {
        public PeriodoEmpresaService(IRepositoryBase<PeriodoEmpresa> periodoEmpresaRepository) : base(periodoEmpresaRepository)
        {
        }

        public IEnumerable<PeriodoEmpresaDTO> ListarPeriodoEmpresa(Dictionary<string, object> parameters)
        {
            return SearchFor(parameters);
        }
    }
}
