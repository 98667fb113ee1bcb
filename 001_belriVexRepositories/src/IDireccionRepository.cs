/*
 * Defines the repository contract for DireccionCliente rows, exposing one dictionary-filtered
 * listing beyond the base.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using System.Data.Entity;
using belriVex.Domain;


namespace belriVex.Repositories
{
    public interface IDireccionRepository : IRepositoryBase<DireccionCliente>
    {
        IEnumerable<DireccionCliente> ListarDireccion(Dictionary<string, object> parameters);

    }
}
