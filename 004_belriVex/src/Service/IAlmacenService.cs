/*
 * Declares the contract for AlmacenDTO on top of IEntityServiceBase, adding four ListarAlmacen
 * overloads and a removal by integer id.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public partial interface IAlmacenService : IEntityServiceBase<AlmacenDTO>
    {
        IEnumerable<AlmacenDTO> ListarAlmacen(int almacenId);
        IEnumerable<AlmacenDTO> ListarAlmacen();

        /// <summary>
        /// Only this overload is asynchronous. Passing a bare null is ambiguous between it and the
        /// dictionary overload, and will not compile.
        /// </summary>
        Task<IEnumerable<AlmacenDTO>> ListarAlmacen(string query);
        IEnumerable<AlmacenDTO> ListarAlmacen(Dictionary<string, object> parameters);
        void EliminarAlmacen(int almacenId);
    }
}
