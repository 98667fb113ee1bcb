/*
 * Repository contract for CajaChica: CerrarCajaChica returns the record synchronously,
 * CrearCajaChica runs asynchronously, one listing takes named parameters and ListarCajaSession
 * takes a personaId.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface ICajaChicaRepository : IRepositoryBase<CajaChica>
    {
        CajaChica CerrarCajaChica(CajaChica cajaChica);
        Task<CajaChica> CrearCajaChica(CajaChica cajaChica);
        IEnumerable<CajaChica> ListarCajaChica(Dictionary<string, object> parameters);
        IEnumerable<CajaChica> ListarCajaSession(int personaId);
    }
}
