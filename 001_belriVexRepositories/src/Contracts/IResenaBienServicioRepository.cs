/*
 * Repository contract for ResenaBienServicio that adds a listing without arguments and a listing
 * for one bienServicioId.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IResenaBienServicioRepository : IRepositoryBase<ResenaBienServicio>
    {
        /// <summary>
        /// This member's name starts with a lowercase letter, unlike the others.
        /// </summary>
        IEnumerable<ResenaBienServicio> listarResenaBienServicio();
        IEnumerable<ResenaBienServicio> ListarResenaBienServicioByBienServicioId(int bienServicioId);
    }
}
