/*
 * Derives from IServiceBase<BienPrecioDTO> in the Core namespace rather than IEntityServiceBase,
 * so its inherited members come from that base. Most listing methods take a string-keyed parameter
 * dictionary and return a BienAlmacenViewModel. Of those, ListarBienPreciosPOS is the only
 * synchronous one. ListarPrecioCompra differs by returning plain BienPrecioDTO records.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public partial interface IBienPrecioService : IServiceBase<BienPrecioDTO>
    {
        /// <summary>
        /// Takes the whole sequence of price records in one call and returns nothing.
        /// </summary>
        void ActualizarPrecioBien(IEnumerable<BienPrecioDTO> bienPrecioDTO);
        Task<BienAlmacenViewModel> ListarBienPrecioCompra(Dictionary<string, object> parameters);
        IEnumerable<BienPrecioDTO> ListarPrecioCompra(Dictionary<string, object> parameters);
        Task<BienAlmacenViewModel> ListarBienPrecios(Dictionary<string, object> parameters);
        Task<BienAlmacenViewModel> ListarBienGuias(Dictionary<string, object> parameters);
        Task<BienAlmacenViewModel> ListarBienPreciosOT(Dictionary<string, object> parameters);
        BienAlmacenViewModel ListarBienPreciosPOS(Dictionary<string, object> parameters);
        Task<BienAlmacenViewModel> ListarBienAlmacen(Dictionary<string, object> parameters);
    }
}
