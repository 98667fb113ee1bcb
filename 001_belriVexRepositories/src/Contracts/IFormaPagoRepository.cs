/*
 * Repository contract for FormaPago that adds a lookup by string code and a listing by parameter
 * dictionary. It also adds a call that takes a FormaPago and returns one.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;

namespace belriVex.Repositories.Contracts
{
    public interface IFormaPagoRepository : IRepositoryBase<FormaPago>
    {
        FormaPago GetFormaPago(string codigo);
        IEnumerable<FormaPago> ListarFormaPago(Dictionary<string, object> parameters);
        FormaPago HabiliarFormaPago(FormaPago formaPago);
    }
}
