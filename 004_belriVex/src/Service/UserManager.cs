/*
 * Answers sign-in requests for ASP.NET Identity by looking up the account through IUsuarioService
 * and building an ApplicationUser from it and its staff record.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;

namespace belriVex.Service
{
    /// <summary>
    /// Sign-in check: finds the active user by name and verifies the password through
    /// OldSystemPasswordHasher, which asks IUsuarioService.ValidateUser. Null when either fails.
    /// </summary>
    public class UserManager : IUserManager
    {
        private readonly IUsuarioService usuarioService;

        public UserManager(IUsuarioService usuarioService)
        {
            this.usuarioService = usuarioService;
        }

        public Task<ApplicationUser> FindAsync(string userName, string password)
        {
            // Only accounts with estado "A" are searched. A null user name is sent as empty text,
            // and the first match is used.
            var usuario = usuarioService.ListarUsuario(new Dictionary<string, object> { { "userName", userName ?? string.Empty }, { "estado", "A" } }).FirstOrDefault();
            // The account's UsuarioId, as text, goes to VerifyHashedPassword in the
            // hashed-password position, so the password is checked against that account. Anything
            // other than Success is treated as a failed sign-in.
            if (usuario == null || new OldSystemPasswordHasher(usuarioService).VerifyHashedPassword(usuario.UsuarioId.ToString(), password) != PasswordVerificationResult.Success)
            {
                return Task.FromResult<ApplicationUser>(null);
            }
            // The identity's id is UsuarioId as text. FullName falls back to the user name when no
            // staff record is mapped.
            return Task.FromResult(new ApplicationUser(usuario.UsuarioId.ToString())
            {
                PersonalId = usuario.PersonalId,
                UserName = usuario.UserName,
                FullName = usuario.PersonalDTO == null ? usuario.UserName : (usuario.PersonalDTO.Nombres + " " + usuario.PersonalDTO.Apellidos).Trim()
            });
        }
    }
}
