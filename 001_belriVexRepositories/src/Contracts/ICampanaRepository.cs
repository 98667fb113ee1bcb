/*
 * Repository contract for Campana: GenerarBaja takes and returns the entity synchronously, while
 * the listing runs asynchronously with named-parameter filters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories.Contracts
{
    public interface ICampanaRepository : IRepositoryBase<Campana>
    {
        Campana GenerarBaja(Campana entity);
        Task<IEnumerable<Campana>> ListarCampana(Dictionary<String, Object> parameters);
    }
}
