/*
 * Defines the ConceptoMovimiento repository contract with one dictionary-filtered listing over the
 * generic base contract.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface IConceptoMovimientoRepository : IRepositoryBase<ConceptoMovimiento>
    {
        IEnumerable<ConceptoMovimiento> ListConceptoMovimiento(Dictionary<string, object> parameters);
    }
}
