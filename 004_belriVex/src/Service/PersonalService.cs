/*
 * Reads staff records from the generic Personal repository, loading them all and filtering or
 * searching them in memory. It keeps one user account per staff record in the Usuario repository.
 * InsertarUsuario and ActualizarUsuario do their staff and account writes together inside Write
 * and store passwords only as the output of Hash. Branch assignments come from
 * ISucursalUsuarioRepository instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Services.Contratos;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// Staff and the user account tied to each staff record, over the generic repositories of
    /// Personal and Usuario. Filters: personalId (keys case-insensitive).
    /// </summary>
    public class PersonalService : EntityService<PersonalDTO, Personal>, IPersonalService
    {
        private readonly IRepositoryBase<Usuario> usuarioRepository;
        private readonly ISucursalUsuarioRepository sucursalUsuarioRepository;

        public PersonalService(IRepositoryBase<Personal> personalRepository, IRepositoryBase<Usuario> usuarioRepository,
            ISucursalUsuarioRepository sucursalUsuarioRepository) : base(personalRepository)
        {
            this.usuarioRepository = usuarioRepository;
            this.sucursalUsuarioRepository = sucursalUsuarioRepository;
        }

        public override List<PersonalDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null)
        {
            // The filters are copied into a case-insensitive dictionary, so "personalId",
            // "PersonalId" and "personalid" all match; a null filter list becomes empty.
            var filtros = new Dictionary<string, object>(parameterList ?? new Dictionary<string, object>(), StringComparer.OrdinalIgnoreCase);
            // Every staff record is loaded with empty filters, and any filter key other than
            // personalId has no effect.
            IEnumerable<Personal> list = repository.SearchFor(new Dictionary<string, object>(), 0, orderBy);
            // A missing key or an id of 0 or less returns everyone. A value that Convert.ToInt32
            // cannot read throws here.
            if (filtros.ContainsKey("personalId") && Convert.ToInt32(filtros["personalId"]) > 0)
            {
                var personalId = Convert.ToInt32(filtros["personalId"]);
                list = list.Where(x => x.PersonalId == personalId);
            }
            return Mapper.Map<IEnumerable<Personal>, List<PersonalDTO>>(list.ToList());
        }

        /// <summary>
        /// Up to 15 staff whose names or surnames contain the text.
        /// </summary>
        public Task<IEnumerable<PersonalDTO>> ListarPersonal(string nombre)
        {
            // A null name becomes empty text, and empty text matches every record because IndexOf
            // finds "" at 0, so the first 15 are returned.
            var texto = (nombre ?? string.Empty).Trim();
            // Names and surnames are joined with a space before the search, so a text such as "N
            // A" can match across both parts.
            var list = repository.SearchFor(new Dictionary<string, object>(), 0, null)
                .Where(x => ((x.Nombres ?? string.Empty) + " " + (x.Apellidos ?? string.Empty)).IndexOf(texto, StringComparison.OrdinalIgnoreCase) >= 0)
                .Take(15)
                .ToList();
            return Task.FromResult(Mapper.Map<IEnumerable<Personal>, IEnumerable<PersonalDTO>>(list));
        }

        public Task<IEnumerable<SucursalPersonalDTO>> ListarPersonal(Dictionary<string, object> parameters)
        {
            return Task.FromResult(Mapper.Map<IEnumerable<SucursalPersonal>, IEnumerable<SucursalPersonalDTO>>(sucursalUsuarioRepository.ListarSucursalPersonal(parameters).ToList()));
        }

        public Task<IEnumerable<PersonalDTO>> ListarPersonals(Dictionary<string, object> parameters)
        {
            return Task.FromResult<IEnumerable<PersonalDTO>>(SearchFor(parameters));
        }

        public IEnumerable<PersonalDTO> ListarPersonal(int id)
        {
            return SearchFor(new Dictionary<string, object> { { "personalId", id } });
        }

        public PersonalDTO GetPersonalId(int id)
        {
            return GetById(id);
        }

        /// <summary>
        /// Saves the staff record (new when PersonalId is 0) and creates its active user account
        /// with the given user name and password.
        /// </summary>
        public void InsertarUsuario(PersonalDTO personal)
        {
            Write(() =>
            {
                var entity = Mapper.Map<Personal>(personal);
                // Only a record with PersonalId 0 is inserted; an existing record is left as it
                // is, and only the account is added.
                if (entity.PersonalId == 0)
                {
                    repository.Insert(entity);
                }
                // The account takes entity.PersonalId after Insert, so it links to the new row
                // only when Insert has filled in the key. Every new account starts with Estado
                // "A".
                usuarioRepository.Insert(new Usuario
                {
                    PersonalId = entity.PersonalId,
                    UserName = personal.UserName,
                    Password = Hash(personal.Password),
                    Estado = "A"
                });
                // The key is copied back so that the caller's DTO identifies the saved staff
                // record.
                personal.PersonalId = entity.PersonalId;
            });
        }

        /// <summary>
        /// Updates the staff record and its user account; the password changes only when one is
        /// given. A staff record without an account gets one.
        /// </summary>
        public void ActualizarUsuario(PersonalDTO personal)
        {
            Write(() =>
            {
                repository.Update(Mapper.Map<Personal>(personal));
                // The account is found by scanning all users for this PersonalId, and the first
                // match is the one updated.
                var usuario = usuarioRepository.SearchFor(new Dictionary<string, object>(), 0, null).FirstOrDefault(x => x.PersonalId == personal.PersonalId);
                if (usuario == null)
                {
                    // A staff record without an account gets one here on the same terms as
                    // InsertarUsuario, and then nothing more is done.
                    usuarioRepository.Insert(new Usuario { PersonalId = personal.PersonalId, UserName = personal.UserName, Password = Hash(personal.Password), Estado = "A" });
                    return;
                }
                // An empty user name or password in the DTO keeps the stored value, so a blank
                // password field never changes it.
                usuario.UserName = string.IsNullOrEmpty(personal.UserName) ? usuario.UserName : personal.UserName;
                usuario.Password = string.IsNullOrEmpty(personal.Password) ? usuario.Password : Hash(personal.Password);
                usuarioRepository.Update(usuario);
            });
        }

        private static string Hash(string password)
        {
            // A null password is hashed as the empty string, so this method never passes null to
            // the hasher.
            return new OldSystemPasswordHasher(null).HashPassword(password ?? string.Empty);
        }
    }
}
