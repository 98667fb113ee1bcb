/*
 * Defines the Categoria repository contract, adding a single dictionary-filtered listing to the
 * generic base.
 */
using System.Collections.Generic;
using belriVex.Infra.Factory;
using belriVex.Domain;

namespace belriVex.Repositories
{
    public interface ICategoriaRepository : IRepositoryBase<Categoria>
    {
        IEnumerable<Categoria> ListarCategoria(Dictionary<string, object> parameters);
    }
}
