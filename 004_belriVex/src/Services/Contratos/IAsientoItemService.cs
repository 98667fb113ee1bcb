/*
 * Builds on IServiceBase from Infra.Factory.Core, not IEntityServiceBase, for AsientoItemDTO and
 * adds a dictionary-filtered listing.
 */
using belriVex.Infra.Factory.Core;
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface IAsientoItemService:IServiceBase<AsientoItemDTO>
    {
        IEnumerable<AsientoItemDTO> ListarAsientoItem(Dictionary<string, object> parameters);
    }
}
