/*
 * Extends IEntityServiceBase<FormaVentaDTO> with a listing filtered by a dictionary named map and
 * a lookup by string code.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IFormaVentaService : IEntityServiceBase<FormaVentaDTO>
    {
        IEnumerable<FormaVentaDTO> ListarFormaVenta(Dictionary<string, object> map);
        FormaVentaDTO GetFormaVenta(string codgo);
    }
}
