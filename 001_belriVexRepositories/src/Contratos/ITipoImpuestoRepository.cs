/*
 * Repository contract for TipoImpuesto declared in the Contratos namespace, not Contracts. It adds
 * a dictionary-driven listing and a lookup by string code.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;


namespace belriVex.Repositories.Contratos
{
    public interface ITipoImpuestoRepository : IRepositoryBase<TipoImpuesto>
    {     
       IEnumerable<TipoImpuesto> ListarTipoImpuesto(Dictionary<string, object> parameters);
       TipoImpuesto GetTipoImpuesto(string codigo);
    }
}
