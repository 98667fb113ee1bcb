/*
 * Extends IEntityServiceBase for BancoDTO with a listing filtered through a string-keyed parameter
 * dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IBancoService : IEntityServiceBase<BancoDTO>
    {
        IEnumerable<BancoDTO> ListarBanco(Dictionary<string, object> parameters);
    }
}
