/*
 * Extends IEntityServiceBase<BienServicioDTO> with searches by text or parameter dictionary,
 * single and batch inserts, and Caracteristica, which yields one DTO asynchronously.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public partial interface IBienServicioService : IEntityServiceBase<BienServicioDTO>
    {
        Task<IEnumerable<BienServicioDTO>> ListarBienServicio(string query);
        IEnumerable<BienServicioDTO> ListarBienAlmacen(Dictionary<string, object> parameters);
        IEnumerable<BienServicioDTO> ListarBienServicio(Dictionary<string, object> parameters);
        void InsertarBienServicio(BienServicioDTO bienServicio);
        /// <summary>
        /// The batch overload carries one almacenId that applies to the whole list, while the
        /// single-item overload takes no such id.
        /// </summary>
        void InsertarBienServicio(List<BienServicioDTO> bienServicioDTOs, int almacenId);
        Task<BienServicioDTO> Caracteristica(Dictionary<string, object> parameters);
    }
}
