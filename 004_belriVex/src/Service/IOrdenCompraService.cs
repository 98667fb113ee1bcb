/*
 * Declares a service contract over OrdenCompraDTO with one dictionary-filtered listing,
 * asynchronous insert, update and approve operations, two synchronous lookups, a report view model
 * and a byte-array export.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System.Threading.Tasks;
using System.Collections.Generic;
using belriVex.Services;
using AutoMapper;

namespace belriVex.Service
{
    public interface IOrdenCompraService : IEntityServiceBase<OrdenCompraDTO>
    {
        IEnumerable<OrdenCompraDTO> ListarOrdenCompra(Dictionary<string, object> parameters);

        /// <summary>
        /// InsertarCompraGasto, InsertarOrdenCompra and InsertarOrdenPedido share one signature, so
        /// the caller selects the kind of insert only by which method it calls.
        /// </summary>
        Task<OrdenCompraDTO> InsertarCompraGasto(OrdenCompraDTO ordenCompra);

        Task<OrdenCompraDTO> InsertarOrdenCompra(OrdenCompraDTO ordenCompra);

        Task<OrdenCompraDTO> InsertarOrdenPedido(OrdenCompraDTO ordenCompra);

        Task<OrdenCompraDTO> ActualizarOrdenCompra(OrdenCompraDTO ordenCompra);

        Task<OrdenCompraDTO> AprobarOrdenCompra(OrdenCompraDTO ordenCompra);

        /// <summary>
        /// The lookup here takes an integer id, while OrdenCompraPorCodigo takes a string code.
        /// </summary>
        OrdenCompraDTO OrdenCompraGetById(int id);

        OrdenCompraDTO OrdenCompraPorCodigo(string codigo);

           Task<OrdenCompraDTO> InsertarOrdenTrabajo(OrdenCompraDTO ordenCompra);

        Task<OrdenCompraDTO> ActualizarOrdenTrabajo(OrdenCompraDTO ordenCompra);

           EntidadViewModel ReporteOrdenCompra(int ordenCompraId);

        Task<byte[]> ExportCompras(Dictionary<string, object> parameters);
    }
}
