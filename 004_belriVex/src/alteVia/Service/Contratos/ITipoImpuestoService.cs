/*
 * Extends the generic TipoImpuestoDTO entity service, under the alteVia namespace, with one
 * dictionary-driven list query.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace alteVia.Service.Contratos
{
    public interface ITipoImpuestoService : IEntityServiceBase<TipoImpuestoDTO>
    {
        IEnumerable<TipoImpuestoDTO> ListarTipoImpuesto(Dictionary<string, object> parameters);
    }
}
