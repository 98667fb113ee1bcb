/*
 * Extends IEntityServiceBase<FormaPagoDTO> with lookup by codigo, a dictionary listing, and
 * HabiliarFormaPago, which takes and returns a FormaPagoDTO.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IFormaPagoService : IEntityServiceBase<FormaPagoDTO>
    {
        FormaPagoDTO GetFormaPago(string codigo);
        IEnumerable<FormaPagoDTO> ListarFormaPago(Dictionary<string, object> parameters);
        FormaPagoDTO HabiliarFormaPago(FormaPagoDTO formaPago);
    }
}
