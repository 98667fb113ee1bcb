/*
 * Builds on IServiceBase for BienControlDTO with a dictionary-filtered listing, an asynchronous
 * export that returns bytes, and a batch create.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface IBienControlService:IServiceBase<BienControlDTO>
    {
        IEnumerable<BienControlDTO> ListarProductos(Dictionary<string, object> parameters);

        Task<byte[]> ExportControl(Dictionary<string, object> parameters);

        /// <summary>
        /// This method takes a whole list, so one call creates several BienControlDTO records, and
        /// it returns nothing.
        /// </summary>
        void CreateControl(List<BienControlDTO> bienControlDTOs);
    }
}
