/*
 * Extends IEntityServiceBase<ContactoDTO> with an insert and four listings that take text, an
 * integer id or a parameter dictionary.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public partial interface IContactoService : IEntityServiceBase<ContactoDTO>
    {
        void InsertarContacto(ContactoDTO contactoDTO);
        Task<IEnumerable<ContactoDTO>> ListarContacto(string query);
        Task<IEnumerable<ContactoDTO>> ListarContacto(int id);
        /// <summary>
        /// Needs its own Async name because C# cannot overload on return type alone. It would
        /// otherwise clash with the synchronous dictionary overload below.
        /// </summary>
        Task<IEnumerable<ContactoDTO>> ListarContactoAsync(Dictionary<string, object> parameters);
        IEnumerable<ContactoDTO> ListarContacto(Dictionary<string, object> parameters);
    }
}
