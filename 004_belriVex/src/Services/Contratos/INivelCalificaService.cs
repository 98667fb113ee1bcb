/*
 * Extends the generic NivelCalificaDTO entity service with two list queries: one driven by a
 * parameter dictionary, the other by a single integer bienServicioId.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface INivelCalificaService : IEntityServiceBase<NivelCalificaDTO>
    {
        IEnumerable<NivelCalificaDTO> ListarNivelCalifica(Dictionary<string, object> parameters);
        IEnumerable<NivelCalificaDTO> NivelCalificaByIdBienServicio(int bienServicioId);
    }
}
