/*
 * Repository contract for Tabla: IRepositoryBase plus a listing filtered by named parameters.
 */
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface ITablaRepository : IRepositoryBase<Tabla>
    {
        IEnumerable<Tabla> ListarTabla(Dictionary<string, object> parameters);
    }
}
