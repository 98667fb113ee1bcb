/*
 * Repository contract for Modulo with three ListarModulo overloads, a multi-record query by
 * dictionary and a single lookup by moduloId.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IModuloRepository : IRepositoryBase<Modulo>
    {
        /// <summary>
        /// This overload returns a concrete List, while the string-based overloads below return
        /// IEnumerable.
        /// </summary>
        List<Modulo> ListarModulo(Dictionary<string, object> parameters);
        IEnumerable<Modulo> ListarModulo(string query);
        IEnumerable<Modulo> ListarModulo(string query, string nombre);
        IEnumerable<Modulo> GetModulos(Dictionary<string, object> parameters);
        Modulo GetModulo(int moduloId);        
    }
}
