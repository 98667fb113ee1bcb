/*
 * Repository contract for OrdenCompraBienServicio: DeleteItem takes an id and returns the item, a
 * listing takes named filters, and two report calls each return the items of one ordenCompraId.
 */
using System;
using System.Collections.Generic;
using belriVex.Domain;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public interface IOrdenCompraBienServicioRepository : IRepositoryBase<OrdenCompraBienServicio>
    {
        OrdenCompraBienServicio DeleteItem(int id);
        IEnumerable<OrdenCompraBienServicio> ListarOrdenCompra(Dictionary<string, object> parameters);
        IEnumerable<OrdenCompraBienServicio> ReporteOrdenCompraConDireccion(int ordenCompraId);
        IEnumerable<OrdenCompraBienServicio> ReporteOrdenCompra(int ordenCompraId);
    }
}
