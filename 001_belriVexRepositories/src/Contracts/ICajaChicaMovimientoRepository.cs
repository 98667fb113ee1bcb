/*
 * Repository contract for CajaChicaMovimiento: an asynchronous create that also takes a sucursalId
 * and returns the stored movement, plus a synchronous ListarCajaChicaMovimiento and an
 * asynchronous ListarmovCajaChica, both filtered by named parameters.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface ICajaChicaMovimientoRepository : IRepositoryBase<CajaChicaMovimiento>
    {
        Task<CajaChicaMovimiento> CreateCajaChicaMovimiento(CajaChicaMovimiento cajaChicaMovimiento,int sucursalId);
        IEnumerable<CajaChicaMovimiento> ListarCajaChicaMovimiento(Dictionary<string, object> parameters);
        Task<IEnumerable<CajaChicaMovimiento>> ListarmovCajaChica(Dictionary<string, object> parameters);
    }
}
