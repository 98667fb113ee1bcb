/*
 * Repository contract for TopProducto. It adds a dictionary-driven listing and insert and delete
 * calls that each take a TopProducto and return nothing.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using System.Collections.Generic;


namespace belriVex.Repositories.Contracts
{
    public interface ITopProductoRepository : IRepositoryBase<TopProducto>
    {
        IEnumerable<TopProducto> ListarTopProducto(Dictionary<string, object> parameters);
        void InsertTopProducto(TopProducto topProducto);
        void DeleteTopProducto(TopProducto topProducto);
    }
}
