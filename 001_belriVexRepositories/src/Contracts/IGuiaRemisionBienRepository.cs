/*
 * Repository contract for GuiaRemisionBien. It adds a single lookup and report rows, both keyed by
 * the same guiaRemisionId, plus a dictionary-driven listing.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IGuiaRemisionBienRepository : IRepositoryBase<GuiaRemisionBien>
    {
        GuiaRemisionBien GetGuiaRemisionBien(int guiaRemisionId);
        IEnumerable<GuiaRemisionBien> ReporteGuiaRemision(int guiaRemisionId);
        IEnumerable<GuiaRemisionBien> ListarGuiaRemision(Dictionary<string, object> parameters);
        /// <summary>
        /// Takes the id of one item and returns a GuiaRemisionBien.
        /// </summary>
        GuiaRemisionBien DeleteItem(int id);
    }
}
