using System.Collections.Generic;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// User accounts (Usuario) of the staff (Personal).
    /// </summary>
    public interface IUsuarioService
    {
        IEnumerable<UsuarioDTO> ListarUsuario(Dictionary<string, object> parameters);
        /// <summary>
        /// True when the password hashes (SHA-256, Base64) to the one stored for the user.
        /// </summary>
        bool ValidateUser(int usuarioId, string password);
    }
}
