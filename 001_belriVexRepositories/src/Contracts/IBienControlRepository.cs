/*
 * Repository contract for BienControl: a batch create taking a sequence of records, an
 * asynchronous ListarControl and a synchronous ListarProductos, both filtered by named parameters.
 */
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using belriVex.Domain;

namespace belriVex.Repositories.Contracts
{
    public interface IBienControlRepository : IRepositoryBase<BienControl>
    {
        void CreateControl(IEnumerable<BienControl> bienControls);
        Task<IEnumerable<BienControl>> ListarControl(Dictionary<string, object> parameters);
        IEnumerable<BienControl> ListarProductos(Dictionary<string, object> parameters);
    }
}
