/*
 * Extends IEntityServiceBase<OrdenCompraBienServicioDTO> with a report for one ordenCompraId, a
 * dictionary listing, and DeleteItem, which takes an int id and returns a DTO.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System.Collections.Generic;

namespace belriVex.Service
{
    public partial interface IOrdenCompraBienServicioService : IEntityServiceBase<OrdenCompraBienServicioDTO>
    {
        EntidadViewModel ReporteOrdenCompra(int ordenCompraId);
        IEnumerable<OrdenCompraBienServicioDTO> ListarOrdenCompra(Dictionary<string, object> parameters);
        OrdenCompraBienServicioDTO DeleteItem(int id);
    }

}
