/*
 * Adapts the application's users to ASP.NET Identity. ApplicationUser is the Identity user type,
 * and its Id is fixed at construction. OldSystemPasswordHasher replaces Identity's password
 * hashing with a SHA-256 digest and checks logins through IUsuarioService.ValidateUser. UserStore
 * is the store type bound to ApplicationUser.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using Microsoft.AspNet.Identity;
using NLog;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace belriVex.Service
{
    public class ApplicationUser : IUser, IUser<string>
    {
         public int PersonalId { get; set; }
        private string _id = string.Empty;
        /// <summary>
        /// The id is fixed at construction; Id has no setter, so it cannot change afterwards.
        /// </summary>
        public ApplicationUser(string id)
        {
            this._id = id;
        }
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string Id
        {
            // Returns the string given to the constructor; if null was passed, this ToString call
            // throws NullReferenceException.
            get { return _id.ToString(); }
        }
    }


    class OldSystemPasswordHasher : PasswordHasher
    {

        private IUsuarioService _usuarioService;
        public OldSystemPasswordHasher(IUsuarioService usuarioService)
        {
            _usuarioService = usuarioService;
        }

        public override string HashPassword(string password)
        {
            byte[] data = null;
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // The password's UTF-8 bytes go through SHA-256, giving 32 bytes; Base64 of 32
                // bytes is always a 44-character string.
                data = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(password));
            }
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Produces the same digest as HashPassword but returns the raw 32-byte array instead of
        /// Base64 text.
        /// </summary>
        public byte[] ByteHashPassword(string password)
        {
            byte[] data = null;
            using (SHA256 sha256Hash = SHA256.Create())
            {
                data = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(password));
            }
            return data;
        }
        public override PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            // The stored value is read as an integer and passed to ValidateUser along with the
            // typed password. Convert.ToInt32 turns null into 0 and throws FormatException for
            // non-numeric text such as a Base64 digest.
            if (_usuarioService.ValidateUser(Convert.ToInt32(hashedPassword), providedPassword))
            {
                return PasswordVerificationResult.Success;
            }
            else
            {
                return PasswordVerificationResult.Failed;
            }
        }
        private static Logger logger = LogManager.GetCurrentClassLogger();
    }

    /// <summary>
    /// A generic store restricted to ApplicationUser or its subtypes that implements both Identity
    /// store interfaces.
    /// </summary>
    public class UserStore<TEntity> : IUserStore<TEntity>, IUserStore<TEntity, string>, IDisposable
    where TEntity : ApplicationUser
    {
        public Task CreateAsync(TEntity user)
        {
            throw new NotImplementedException();
        }

        public Task DeleteAsync(TEntity user)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }

        public Task<TEntity> FindByIdAsync(string userId)
        {
            throw new NotImplementedException();
        }

        public Task<TEntity> FindByNameAsync(string userName)
        {
            throw new NotImplementedException();
        }

        public Task UpdateAsync(TEntity user)
        {
            throw new NotImplementedException();
        }
    }
}
