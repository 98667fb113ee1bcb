/*
 * Defines the data-access contract for EnvioDocumento on top of IRepositoryBase. Queries take a
 * dictionary of named parameter values. Calls that take a whole EnvioDocumento return a Task of
 * it, so callers await them. ListDocumento is the only asynchronous listing.
 */
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Repositories.Contracts
{
    public interface IEnvioDocumentoRepository : IRepositoryBase<EnvioDocumento>
    {
        IEnumerable<EnvioDocumento> ListarEnvioDocumento(Dictionary<string, object> parameters);
        /// <summary>
        /// Returns EnvioDocumentoStore rows, not EnvioDocumento, from the same kind of parameter
        /// dictionary.
        /// </summary>
        IEnumerable<EnvioDocumentoStore> ListarEnvioDocumentoStore(Dictionary<string, object> parameters);
        Task<EnvioDocumento> UpdateEnvioDocumento(EnvioDocumento envioDocumento);
        Task<EnvioDocumento> UpdateEnvioDirecto(EnvioDocumento envioDocumento);
        EnvioDocumento GetEnvioDocumento(Dictionary<string, object> parameters);
        Task<List<EnvioDocumento>> ListDocumento(Dictionary<string, object> parameters);
        Task<EnvioDocumento> AnularDocumento(EnvioDocumento envioDocumento);
        Task<EnvioDocumento> ResumenDiario(EnvioDocumento envioDocumento);
    }
}
