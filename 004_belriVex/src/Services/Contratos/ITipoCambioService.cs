/*
 * Declares TipoCambioRequest queries with no base service, each taking a parameter dictionary;
 * ConsultaTipoDia comes in blocking and Async forms, and ConsultaTipoFecha and ConsultaTipoAnio
 * also return tasks.
 */
using belriVex.Transport.ViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface ITipoCambioService
    {
        Task<TipoCambioRequest> ConsultaTipoDiaAsync(Dictionary<string, object> parameters);
        TipoCambioRequest ConsultaTipoDia(Dictionary<string, object> parameters);
        Task<TipoCambioRequest> ConsultaTipoFecha(Dictionary<string, object> parameters);
        Task<TipoCambioRequest> ConsultaTipoAnio(Dictionary<string, object> parameters);
    }
}
