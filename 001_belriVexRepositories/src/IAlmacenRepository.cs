/*
 * Defines the Almacen repository contract on top of the generic base contract. It adds four
 * ListarAlmacen overloads, of which only the text query is asynchronous, and a removal that takes
 * the entity itself.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Data.Entity;
using System.Threading.Tasks;
using belriVex.Domain;


namespace belriVex.Repositories
{
    public interface IAlmacenRepository : IRepositoryBase<Almacen>
    {
        IEnumerable<Almacen> ListarAlmacen(int almacenId);
        IEnumerable<Almacen> ListarAlmacen();
        Task<IEnumerable<Almacen>> ListarAlmacen(string query);
        IEnumerable<Almacen> ListarAlmacen(Dictionary<string, object> parameters);
        void EliminarAlmacen(Almacen almacen);
    }
}
