/*
 * Extends the GuiaRemisionBienDTO entity service with ReporteGuiaRemision, taking an integer
 * guiaRemisionId and returning an EntidadViewModel, a dictionary-driven list, and DeleteItem,
 * taking an integer id and returning a GuiaRemisionBienDTO.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System.Collections.Generic;

namespace belriVex.Services.Interfaces
{
    public interface IGuiaRemisionBienService : IEntityServiceBase<GuiaRemisionBienDTO>
    {
        EntidadViewModel ReporteGuiaRemision(int guiaRemisionId);
        IEnumerable<GuiaRemisionBienDTO> ListarGuiaRemision(Dictionary<string, object> parameters);
        GuiaRemisionBienDTO DeleteItem(int id);
    }
}
