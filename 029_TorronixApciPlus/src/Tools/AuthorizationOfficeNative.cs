/*
 * Keeps a login whose password is AES-decrypted in the constructor from a built-in Base64 string,
 * using a key read from the DESTINATION_URL environment variable. Construction throws if that
 * variable is unset or empty, or if decryption fails. Decrypt and GetDestination are also used by
 * the Windows authorization class.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Torronix.ApciPlus.Tools
{
    internal class AuthorizationOfficeNative : IApciPlusAuthorizationInternal
    {
        private readonly string _defaultPassword;

        public AuthorizationOfficeNative()
        {
            _defaultPassword = Decrypt(
                "ENCRYPTED_DEFAULT_PASSWORD_PLACEHOLDER",
                GetDestination()
            );

            SetPassword(_defaultPassword);
        }

        public void OverrideRandom(string r)
        {
            throw new NotSupportedException("OverrideRandom is not supported in the ApciPlusNative.");
        }

        public void OverrideRandomForBackend(string pwd)
        {
            throw new NotSupportedException("OverrideRandomForBackend is not supported in the ApciPlusNative.");
        }

        public void SetPassword(string passwordBase64)
        {
            // The literal "default" is swapped for the password decrypted at construction.
            if (passwordBase64 == "default")
            {
                passwordBase64 = _defaultPassword;
            }

            ApciPlusLogin = new ApciPlusLogin(passwordBase64, null);
        }

        public ApciPlusLogin ApciPlusLogin { get; private set; }

        internal static string Decrypt(string textBase64, string destination)
        {
            byte[] key = Convert.FromBase64String(destination);
            byte[] combined = Convert.FromBase64String(textBase64);

            // The first 16 decoded bytes are the IV and the rest is ciphertext. For example, 48
            // bytes leave 32 bytes of ciphertext; input under 16 bytes gives a negative length and
            // throws.
            byte[] iv = new byte[16];
            byte[] cipherBytes = new byte[combined.Length - 16];

            Buffer.BlockCopy(combined, 0, iv, 0, 16);
            Buffer.BlockCopy(combined, 16, cipherBytes, 0, combined.Length - 16);

            using (Aes aes = Aes.Create())
            {
                // The key must decode to 16, 24 or 32 bytes or this assignment throws. Aes.Create
                // defaults to CBC with PKCS7 padding.
                aes.Key = key;
                aes.IV = iv;

                using (var decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                using (var ms = new MemoryStream(cipherBytes))
                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                using (var sr = new StreamReader(cs))
                {
                    // StreamReader reads the plaintext as UTF-8 unless a byte-order mark says
                    // otherwise.
                    return sr.ReadToEnd();
                }
            }
        }

        internal static string GetDestination()
        {
            var destination = Environment.GetEnvironmentVariable("DESTINATION_URL");
            if (string.IsNullOrEmpty(destination))
            {
                throw new Exception("Environment variable DESTINATION_URL not found!");
            }
            return destination;
        }
    }
}
