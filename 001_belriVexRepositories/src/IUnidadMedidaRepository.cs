using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories
{
    public interface IUnidadMedidaRepository : IRepositoryBase<UnidadMedida>
    {
        /// <summary>
        /// Looks a unit up by its code (e.g. "NIU"); null when none matches.
        /// </summary>
        UnidadMedida FindUnidadMedida(string codigo);
        UnidadMedida FindUnidadMedida(Dictionary<string, object> parameters);
        IEnumerable<UnidadMedida> ListarUnidadMedida(Dictionary<string, object> parameters);
    }
}
