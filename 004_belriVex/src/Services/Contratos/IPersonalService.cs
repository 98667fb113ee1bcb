/*
 * Extends the PersonalDTO entity service with several list calls, InsertarUsuario,
 * ActualizarUsuario and a lookup by integer id.
 */
using belriVex.Infra.Factory;
using belriVex.Transport;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface IPersonalService : IEntityServiceBase<PersonalDTO>
    {
        Task<IEnumerable<PersonalDTO>> ListarPersonal(string nombre);
        /// <summary>
        /// Unlike the other overloads, this dictionary form yields SucursalPersonalDTO, while
        /// ListarPersonals takes the same argument type and yields PersonalDTO.
        /// </summary>
        Task<IEnumerable<SucursalPersonalDTO>> ListarPersonal(Dictionary<string, object> parameters);
        Task<IEnumerable<PersonalDTO>> ListarPersonals(Dictionary<string, object> parameters);
        IEnumerable<PersonalDTO> ListarPersonal(int id);
        void InsertarUsuario(PersonalDTO personal);
        void ActualizarUsuario(PersonalDTO personal);

        PersonalDTO GetPersonalId(int id);
    }
}
