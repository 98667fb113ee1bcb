using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace belriVex.Common
{
    public class Cryptor
    {
        /// <summary>
        /// Cifra el texto con AES (CBC, PKCS7) usando la clave dada (16, 24 o 32 bytes, p. ej. un Guid).
        /// Devuelve en Base64 el IV aleatorio seguido del texto cifrado.
        /// </summary>
        public string Encrypt(string text, byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                        crypto.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }
    }
}
