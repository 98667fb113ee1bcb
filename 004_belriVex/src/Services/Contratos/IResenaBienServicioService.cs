/*
 * Adds two ResenaBienServicioDTO list calls to the generic entity service: one with no arguments
 * and one narrowed by an integer bienServicioId.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IResenaBienServicioService : IEntityServiceBase<ResenaBienServicioDTO>
    {
        IEnumerable<ResenaBienServicioDTO> ListarResenaBienServicio();
        IEnumerable<ResenaBienServicioDTO> ListarResenaBienServicioByBienServicioId(int bienServicioId);
    }
}
