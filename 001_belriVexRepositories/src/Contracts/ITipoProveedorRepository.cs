/*
 * Repository contract typed on TipoPersona. Its one added lookup takes a parameter dictionary and
 * returns a single TipoPersona.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface ITipoProveedorRepository : IRepositoryBase<TipoPersona>
    {
        TipoPersona GetTipoProveedor(Dictionary<string, object> parameters);
    }
}
