/*
 * Extends IEntityServiceBase<ClienteDTO>, and every method, including the ListarProveedor and
 * ImportarProveedor ones, works on ClienteDTO. ListarProveedor is overloaded by string, dictionary
 * and int id, and all three overloads are asynchronous. Insert, update and photo update each
 * return a ClienteDTO. Export returns raw bytes, and the two import methods take a list and return
 * a list.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public partial interface IClienteService : IEntityServiceBase<ClienteDTO>
    {
        Task<IEnumerable<ClienteDTO>> ListarProveedor(string query);
        Task<IEnumerable<ClienteDTO>> ListarCliente(Dictionary<string, object> parameters);
        Task<IEnumerable<ClienteDTO>> ListarProveedor(Dictionary<string, object> parameters);
        Task<IEnumerable<ClienteDTO>> ListarProveedor(int id);
        /// <summary>
        /// Unlike ListarProveedor(int), this lookup by integer id is synchronous and returns a
        /// sequence rather than one record.
        /// </summary>
        IEnumerable<ClienteDTO> BuscarPorCodigo(int id);
        Task<IEnumerable<ClienteDTO>> BuscarPorRuc(string ruc);
        Task<ClienteDTO> BuscarProveedor(int id);
        ClienteDTO InsertarCliente(ClienteDTO proveedor);
        ClienteDTO ActualizarCliente(ClienteDTO proveedor);
        ClienteDTO GetCliente(Dictionary<string, object> parameters);
        ClienteDTO ActualizarPhoto(ClienteDTO clienteDTO);
        Task<byte[]> ExportCliente(Dictionary<string, object> parameters);
        Task<List<ClienteDTO>> ImportarProveedor(List<ClienteDTO> clientes);
        Task<List<ClienteDTO>> ImportarCliente(List<ClienteDTO> clientes);
    }
}
