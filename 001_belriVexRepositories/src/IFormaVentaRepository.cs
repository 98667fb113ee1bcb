/*
 * Defines the FormaVenta repository contract: a listing filtered by a dictionary and a single
 * lookup by code string.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Data.Entity;
using belriVex.Domain;


namespace belriVex.Repositories
{
    public interface IFormaVentaRepository : IRepositoryBase<FormaVenta>
    {
        IEnumerable<FormaVenta> ListarFormaVenta(Dictionary<string, object> map);
        FormaVenta GetFormaVenta(string codigo);
    }
}
