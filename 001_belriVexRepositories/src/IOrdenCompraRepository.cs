/*
 * Repository contract for OrdenCompra. Most writes are asynchronous and return the order:
 * ActualizarOrdenCompra, AprobarOrdenCompra, InsertarOrdenCompra, InsertarOrdenPedido and
 * InsertarCompraGasto, which also takes a list of BienControl records; ActualizarOrdenTrabajo and
 * InsertarOrdenTrabajo return a bare Task. Reads are an asynchronous and a synchronous listing by
 * named filters and synchronous lookups by id and by codigo.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using belriVex.Infra.Factory;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface IOrdenCompraRepository : IRepositoryBase<OrdenCompra>
    {
        Task<OrdenCompra> ActualizarOrdenCompra(OrdenCompra ordenCompra);
        Task ActualizarOrdenTrabajo(OrdenCompra ordenCompra);
        Task<OrdenCompra> AprobarOrdenCompra(OrdenCompra ordenCompra);
        Task<OrdenCompra> InsertarCompraGasto(OrdenCompra ordenCompra, List<BienControl> bienControls);
        Task<OrdenCompra> InsertarOrdenCompra(OrdenCompra ordenCompra);
        Task<OrdenCompra> InsertarOrdenPedido(OrdenCompra ordenCompra);
        Task InsertarOrdenTrabajo(OrdenCompra ordenCompra);
        Task<IEnumerable<OrdenCompra>> ListarCompra(Dictionary<string, object> parameters);
        IEnumerable<OrdenCompra> ListarOrdenCompra(Dictionary<string, object> parameters);
        OrdenCompra OrdenCompraGetById(int id);
        OrdenCompra OrdenCompraPorCodigo(string codigo);
    }
}
