/*
 * Repository contract for NivelCalifica. The namespace is imported under the alias Domain, so
 * every reference to the type is written Domain.NivelCalifica. Records can be listed by parameter
 * dictionary or by bienServicioId.
 */
using Domain = belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface INivelCalificaRepository : IRepositoryBase<Domain.NivelCalifica>
    {
        IEnumerable<Domain.NivelCalifica> ListarNivelCalifica(Dictionary<string, object> parameters);
        IEnumerable<Domain.NivelCalifica> NivelCalificaByIdBienServicio(int bienServicioId);
    }
}
