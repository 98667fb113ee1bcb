/*
 * Declares EnvioDocumento operations with no base service: EnviarDocumento, EnviarResumen,
 * EnviarGuiaRemision and EnvioCorreoDocumento are async, take a parameter dictionary and return a
 * ServiceResult. The list yields EnvioDocumentoModel, while GetEnvioDocumento and the async Update
 * use EnvioDocumentoDTO.
 */
using belriVex.Services.RestClient;
using belriVex.Transport;
using belriVex.Transport.StoreProcedure;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Interfaces
{
    public interface IEnvioDocumentoService
    {
        IEnumerable<EnvioDocumentoModel> ListarEnvioDocumentoStore(Dictionary<string, object> parameters);
        Task<ServiceResult> EnviarDocumento(Dictionary<string, object> parameters);
        Task<ServiceResult> EnviarResumen(Dictionary<string, object> parameters);
        Task<ServiceResult> EnviarGuiaRemision(Dictionary<string, object> parameters);
        Task<EnvioDocumentoDTO> Update(EnvioDocumentoDTO documentoDTO);
        EnvioDocumentoDTO GetEnvioDocumento(Dictionary<string, object> parameters);
        Task<ServiceResult> EnvioCorreoDocumento(Dictionary<string, object> parameters);
    }
}
