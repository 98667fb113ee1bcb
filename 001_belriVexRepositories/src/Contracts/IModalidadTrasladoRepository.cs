/*
 * Repository contract for ModalidadTraslado that adds one listing filtered through a parameter
 * dictionary to the base members.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IModalidadTrasladoRepository : IRepositoryBase<ModalidadTraslado>
    {
        IEnumerable<ModalidadTraslado> ListarModalidad(Dictionary<string, object> parameters);
    }
}
