/*
 * Declares the sales-document operations over OrdenDTO, on top of the generic members inherited
 * from IEntityServiceBase. Reads and writes of a single document take or return an OrdenDTO and
 * run as tasks. ListarPedido is the one synchronous listing, filtered through a key-value
 * dictionary. ExportFactura takes the same kind of dictionary and yields the exported content as
 * bytes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// Sales documents (factura, boleta, nota de venta, venta rápida, notas de crédito y débito)
    /// with their items and payments.
    /// </summary>
    public interface IOrdenService : IEntityServiceBase<OrdenDTO>
    {
        List<OrdenDTO> ListarPedido(Dictionary<string, object> parameters);
        Task<OrdenDTO> BuscarFacturaId(int ordenId);
        Task<OrdenDTO> NotaVentaId(int ordenId);
        Task<OrdenDTO> InsertarFactura(OrdenDTO orden);
        Task<OrdenDTO> ActualizarFactura(OrdenDTO orden);
        Task<OrdenDTO> InsertarBoleta(OrdenDTO orden);
        Task<OrdenDTO> ActualizarBoleta(OrdenDTO orden);
        Task<OrdenDTO> InsertarNotaVenta(OrdenDTO orden);
        Task<OrdenDTO> InsertarVentaExpress(OrdenDTO orden);
        Task<OrdenDTO> InsertarNotaCredito(OrdenDTO orden);
        Task ActualizarNotaCredito(OrdenDTO orden);
        Task<OrdenDTO> InsertarNotaDebito(OrdenDTO orden);
        Task<byte[]> ExportFactura(Dictionary<string, object> parameters);
    }
}
