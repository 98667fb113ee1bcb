/*
 * Defines the FormaCancelacion repository contract, adding one listing filtered by a dictionary of
 * named parameters.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Data.Entity;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface IFormaCancelacionRepository : IRepositoryBase<FormaCancelacion>
    {
        IEnumerable<FormaCancelacion> ListarFormaCancela(Dictionary<string, object> parameters);
    }
}
