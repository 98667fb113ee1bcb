/*
 * Adds one synchronous method that returns a single ImpuestoDTO selected through a string-keyed
 * parameter dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IImpuestoService : IEntityServiceBase<ImpuestoDTO>
    {
        ImpuestoDTO GetImpuesto(Dictionary<string, object> parameters);
    }
}
