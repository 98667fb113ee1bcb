/*
 * Adds a single synchronous, dictionary-filtered listing of FormaCancelacionDTO to the base entity
 * service.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IFormaCancelacionService : IEntityServiceBase<FormaCancelacionDTO>
    {
        IEnumerable<FormaCancelacionDTO> ListarFormaCancela(Dictionary<string, object> parameters);
    }


}
