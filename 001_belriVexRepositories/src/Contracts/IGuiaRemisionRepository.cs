/*
 * Repository contract for GuiaRemision. Insertion is asynchronous and returns the guide, and
 * lookups run by id or by parameter dictionary.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface IGuiaRemisionRepository : IRepositoryBase<GuiaRemision>
    {
        Task<GuiaRemision> IsertarGuiaRemision(GuiaRemision guiaRemision);
        /// <summary>
        /// Both update members return void, so callers receive no updated entity or status from
        /// them.
        /// </summary>
        void ActualizarGuiaRemision(GuiaRemision guiaRemision);
        void ActualizarFacturaGuia(GuiaRemision guiaRemision);
        IEnumerable<GuiaRemision> ListarGuiaRemision(Dictionary<string, object> parameters);
        GuiaRemision GetGuiaRemision(int guiaRemisionId);
    }
}
