/*
 * Adds one dictionary-filtered listing of ConceptoMovimientoDTO to the base entity service.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// This interface is not declared partial, so no other file can add members to it.
    /// </summary>
    public interface IConceptoMovimientoService : IEntityServiceBase<ConceptoMovimientoDTO>
    {
        IEnumerable<ConceptoMovimientoDTO> ListConceptoMovimiento(Dictionary<string, object> parameters);
    }
}
