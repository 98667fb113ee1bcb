/*
 * Builds on IServiceBase for ParametroSistemaDTO and offers lookups by parameter dictionary or
 * string code, a dictionary-filtered listing, a lookup by ruc and an asynchronous update.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public interface IParametroSistemaService : IServiceBase<ParametroSistemaDTO>
    {
        ParametroSistemaDTO GetParametroSistema(Dictionary<string, object> parameters);

        IEnumerable<ParametroSistemaDTO> ListarParametros(Dictionary<string, object> parameters);

        /// <summary>
        /// This overload takes a string code, while the earlier GetParametroSistema takes a
        /// parameter dictionary.
        /// </summary>
        ParametroSistemaDTO GetParametroSistema(string codigo);

        /// <summary>
        /// This lookup is keyed on a ruc string and returns a single ParametroSistemaDTO.
        /// </summary>
        ParametroSistemaDTO RutaAmazon(string ruc);

        Task<ParametroSistemaDTO> UpdateParams(ParametroSistemaDTO parametroDto);
    }
}
