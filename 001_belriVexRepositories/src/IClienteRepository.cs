/*
 * Defines the Cliente repository contract; the methods named for Proveedor also return Cliente, so
 * both roles share one entity. Lookups go by text query, filter dictionary, integer id or RUC
 * string, mostly asynchronously. InsertarCliente receives the client together with its Contacto
 * rows. There is a general update and a separate ActualizarPhoto, and ImportarCliente takes a
 * whole list.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public interface IClienteRepository : IRepositoryBase<Cliente>
    {
        Task<IEnumerable<Cliente>> ListarProveedor(string query);
        Task<IEnumerable<Cliente>> ListarProveedor(Dictionary<string, object> parameters);
        Task<IEnumerable<Cliente>> ListarProveedor(int id);
        IEnumerable<Cliente> BuscarPorCodigo(int id);
        Task<IEnumerable<Cliente>> BuscarPorRuc(string ruc);
        Task<Cliente> BuscarProveedor(int id);
        Cliente InsertarCliente(Cliente proveedor, IEnumerable<Contacto> contacto);
        Cliente ActualizarCliente(Cliente proveedor);

        Cliente ActualizarPhoto(Cliente proveedor);

        Cliente GetProveedor(Dictionary<string, object> parameters);
        Cliente GetCliente(Dictionary<string, object> parameters);
        Task<IEnumerable<Cliente>> ListarCliente(Dictionary<string, object> parameters);

        Task<List<Cliente>> ImportarCliente(List<Cliente> clientes);
    }
}
