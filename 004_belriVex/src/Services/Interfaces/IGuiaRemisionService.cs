/*
 * Extends the GuiaRemisionDTO entity service with a dictionary-driven list, a lookup by integer
 * id, IsertarGuiaRemision, which is async and returns a GuiaRemisionDTO, and
 * ActualizarGuiaRemision, which returns nothing.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Interfaces
{
    public interface IGuiaRemisionService : IEntityServiceBase<GuiaRemisionDTO>
    {
        IEnumerable<GuiaRemisionDTO> ListarGuiaRemision(Dictionary<string, object> parameters);
        Task<GuiaRemisionDTO> IsertarGuiaRemision(GuiaRemisionDTO guiaRemision);
        void ActualizarGuiaRemision(GuiaRemisionDTO guiaRemision);
        GuiaRemisionDTO GetGuiaRemision(int guiaRemisionId);
    }
}
