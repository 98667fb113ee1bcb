/*
 * Extends IEntityServiceBase for BienAlmacenDTO. It offers listings that return either
 * BienAlmacenDTO or BienServicioStoreDTO, lookups by id and by parameters, insert and update
 * methods fed a BienServicioDTO, a list import and a byte-array export. Most listings take a
 * string-keyed filter dictionary, and many members are asynchronous.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.StoreProcedure;
using belriVex.Transport.ViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public interface IBienAlmacenService : IEntityServiceBase<BienAlmacenDTO>
    {
        Task<IEnumerable<BienServicioStoreDTO>> ListarProductos(Dictionary<string, object> parameters);

        /// <summary>
        /// This is an overload: the dictionary form here is synchronous, while the form that takes
        /// a query string and an almacenId is asynchronous.
        /// </summary>
        IEnumerable<BienAlmacenDTO> ListarBienAlmacen(Dictionary<string, object> parameters);

        Task<IEnumerable<BienAlmacenDTO>> ListarBienServicio(Dictionary<string, object> parameters);

        Task<IEnumerable<BienAlmacenDTO>> ListarVentaRapida(Dictionary<string, object> parameters);

        Task<IEnumerable<BienServicioStoreDTO>> ListarBienAlmacenStore(Dictionary<string, object> parameters);

        Task<IEnumerable<BienAlmacenDTO>> ListarBienAlmacen(string query, int almacenId);

        BienAlmacenDTO BienAlmacenById(int bienAlmacenId);

        /// <summary>
        /// Insert takes a BienServicioDTO rather than a BienAlmacenDTO, and UpdateBienAlmacen
        /// additionally needs the target almacenId.
        /// </summary>
        Task InsertarBienAlmacen(BienServicioDTO bienServicio);

        Task UpdateBienAlmacen(BienServicioDTO bienServicio, int almacenId);

        Task<BienAlmacenDTO> GetBienAlmacen(Dictionary<string, object> parameters);

        BienAlmacenDTO RefrecarBienes(Dictionary<string, object> parameters);

        /// <summary>
        /// The import takes a list of BienAlmacenStoreModel and also returns a list of that type.
        /// </summary>
        Task<List<BienAlmacenStoreModel>> ImportarBienAlmacen(List<BienAlmacenStoreModel> entidads);

        Task<byte[]> ExportBienServicio(Dictionary<string, object> parameters);
    }
}
