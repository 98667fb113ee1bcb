/*
 * Declares a service contract over MovimientoAlmacenSaldoDTO, built on IEntityServiceBase. It adds
 * kardex listings, two exports that return byte arrays and a valued stock listing, and every
 * member takes its filters as a string-keyed dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service.Contracts
{
    public interface IMovimientoAlmacenSaldoService : IEntityServiceBase<MovimientoAlmacenSaldoDTO>
    {
        IEnumerable<KardexProductoDTO> ListarKardex(Dictionary<string, object> parameters);
        Task<byte[]> ExportKardex(Dictionary<string, object> parameters);
        Task<byte[]> ExportKardexValorizado(Dictionary<string, object> parameters);
        /// <summary>
        /// Among the listings, only this one is asynchronous, and its element type is qualified
        /// through Transport.StoreProcedure.
        /// </summary>
        Task<IEnumerable<Transport.StoreProcedure.KardexStoreDTO>> ListarKardexStore(Dictionary<string, object> parameters);
        IEnumerable<MovimientoAlmacenSaldoDTO> ListarStockValorizado(Dictionary<string, object> parameters);
    }
}
