// Replacement of Microsoft.AspNet.Identity.Core 2.x for belriVex: IUser, IUserStore and PasswordHasher,
// only what 004_belriVex/src/Service/UsuarioService.cs implements or overrides.
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IUser<out TKey>
    {
        TKey Id { get; }
        string UserName { get; set; }
    }

    public interface IUser : IUser<string>
    {
    }

    public interface IUserStore<TUser, in TKey> : IDisposable where TUser : class, IUser<TKey>
    {
        Task CreateAsync(TUser user);
        Task UpdateAsync(TUser user);
        Task DeleteAsync(TUser user);
        Task<TUser> FindByIdAsync(TKey userId);
        Task<TUser> FindByNameAsync(string userName);
    }

    public interface IUserStore<TUser> : IUserStore<TUser, string> where TUser : class, IUser<string>
    {
    }

    /// <summary>
    /// This enum has no SuccessRehashNeeded member, which ASP.NET Identity 2.x defines with the
    /// value 2.
    /// </summary>
    public enum PasswordVerificationResult
    {
        Failed = 0,
        Success = 1
    }

    /// <summary>
    /// Salted PBKDF2 (HMAC-SHA1, 1000 iterations) hashes, stored as Base64 of a 0x00 format marker,
    /// the 16-byte salt and the 32-byte key.
    /// </summary>
    public class PasswordHasher
    {
        private const int Iteraciones = 1000, LargoSal = 16, LargoClave = 32;

        public virtual string HashPassword(string password)
        {
            if (password == null) throw new ArgumentNullException(nameof(password));
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, LargoSal, Iteraciones))
            {
                var salida = new byte[1 + LargoSal + LargoClave];
                Buffer.BlockCopy(pbkdf2.Salt, 0, salida, 1, LargoSal);
                Buffer.BlockCopy(pbkdf2.GetBytes(LargoClave), 0, salida, 1 + LargoSal, LargoClave);
                return Convert.ToBase64String(salida);
            }
        }

        public virtual PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            // A null providedPassword returns Failed here, whereas ASP.NET Identity 2.x throws
            // ArgumentNullException for it.
            if (hashedPassword == null || providedPassword == null) return PasswordVerificationResult.Failed;
            byte[] guardado;
            try { guardado = Convert.FromBase64String(hashedPassword); }
            catch (FormatException) { return PasswordVerificationResult.Failed; }
            if (guardado.Length != 1 + LargoSal + LargoClave || guardado[0] != 0) return PasswordVerificationResult.Failed;

            var sal = new byte[LargoSal];
            Buffer.BlockCopy(guardado, 1, sal, 0, LargoSal);
            byte[] clave;
            using (var pbkdf2 = new Rfc2898DeriveBytes(providedPassword, sal, Iteraciones))
                clave = pbkdf2.GetBytes(LargoClave);

            int diferencia = 0;
            for (int i = 0; i < LargoClave; i++) diferencia |= clave[i] ^ guardado[1 + LargoSal + i];
            return diferencia == 0 ? PasswordVerificationResult.Success : PasswordVerificationResult.Failed;
        }
    }
}
