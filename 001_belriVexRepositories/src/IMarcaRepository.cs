/*
 * Defines the Marca repository contract: a lookup of one Marca by code and a dictionary-filtered
 * listing.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface IMarcaRepository : IRepositoryBase<Marca>
    {
        Marca GetMarca(string codigo);
        IEnumerable<Marca> ListarMarca(Dictionary<string, object> parameters);

    }
}
