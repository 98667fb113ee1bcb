/*
 * Defines the BienServicio repository contract: dictionary-filtered and text-query listings,
 * single and batch inserts, lookup by integer id, and an asynchronous dictionary lookup named
 * Caracteristica.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;
using belriVex.Domain;
using belriVex.Infra.Factory;


namespace belriVex.Repositories
{
    public interface IBienServicioRepository : IRepositoryBase<BienServicio>
    {
        IEnumerable<BienServicio> ListarBienAlmacen(Dictionary<string, object> parameters);
        IEnumerable<BienServicio> ListarBienServicio(Dictionary<string, object> parameters);
        Task<IEnumerable<BienServicio>> ListarBienServicio(string query);
        void InsertarBienServicio(BienServicio bienServicio);
        /// <summary>
        /// The batch insert, unlike the single one, is given the almacenId to use.
        /// </summary>
        void InsertarBienServicio(List<BienServicio> bienServicio, int  almacenId);

        BienServicio GetBienServicio(int id);

        Task<BienServicio> Caracteristica(Dictionary<string, object> parameters);

    }
}
