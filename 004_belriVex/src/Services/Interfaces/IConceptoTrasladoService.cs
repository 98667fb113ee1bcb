/*
 * Service contract for ConceptoTrasladoDTO that adds nothing beyond IEntityServiceBase.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Services.Interfaces
{
    public interface IConceptoTrasladoService : IEntityServiceBase<ConceptoTrasladoDTO>
    {
    }
}
