/*
 * Manages login state on Windows from a key pair held by an IEncryptionProvider. The public key
 * blob serves as the seed, and RequestNewSeed creates a new key pair. A login can come from
 * decrypting an EncryptedLogin or from the two override methods. Logout clears it, and IsLoggedIn
 * reports whether one is present.
 */
using System;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Torronix.ApciPlus.Tools
{
    [SupportedOSPlatform("windows")]
    internal class AuthorizationOfficeWindows : IApciPlusAuthorization, IApciPlusAuthorizationInternal, IApciPlusAuthorizationKeyPersister
    {
        private readonly IEncryptionProvider encryptionProvider;

        public AuthorizationOfficeWindows(IEncryptionProvider encryptionProvider)
        {
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            this.encryptionProvider = encryptionProvider ?? throw new ArgumentNullException(nameof(encryptionProvider));

        }

        public void OverrideRandom(string r)
        {
            // The public key blob, Base64-encoded, becomes the AES key for the shared Decrypt. The
            // blob must therefore be 16, 24 or 32 bytes long, or decryption throws.
            var destination = Convert.ToBase64String(encryptionProvider.GetPublicKeyAsBlob());
            var plainPassword = AuthorizationOfficeNative.Decrypt(r, destination);
            ApciPlusLogin = new ApciPlusLogin(plainPassword, null);
        }

        public void OverrideRandomForBackend(string pwd)
        {
            // Stores the given password as it is, with no decryption.
            ApciPlusLogin = new ApciPlusLogin(pwd, null);
        }

        public byte[] CurrentSeed
        {
            get { return encryptionProvider.GetPublicKeyAsBlob(); }
        }

        public byte[] RequestNewSeed()
        {
            return encryptionProvider.CreateNew();
        }

        /// <summary>
        /// Length mismatch returns false immediately; otherwise every byte must match the current
        /// public key blob. A null seed throws.
        /// </summary>
        public bool IsCurrentSeed(byte[] seed)
        {
            byte[] myPublicKeyBlob = encryptionProvider.GetPublicKeyAsBlob();

            if (seed.Length != myPublicKeyBlob.Length)
            {
                return false;
            }

            for (int i = 0; i < seed.Length; ++i)
            {
                if (seed[i] != myPublicKeyBlob[i])
                {
                    return false;
                }
            }

            return true;
        }

        public byte[] Login(EncryptedLogin login)
        {
            ApciPlusLogin = new EncryptedLoginDecryptor(encryptionProvider).Decrypt(login);
            return ApciPlusLogin.UserData;
        }

        [Obsolete("Login using customEncryptedXml not supported")]
        public byte[] Login(string customEncryptedXml)
        {
            // Always throws on this platform.
            throw new NotSupportedException("Login using customEncryptedXml not supported");
        }

        public void Logout()
        {
            ApciPlusLogin = null;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ApciPlusLogin ApciPlusLogin { get; private set; }
        public bool IsLoggedIn => ApciPlusLogin != null;
        /// <summary>
        /// Persistence and restore are delegated to the encryption provider.
        /// </summary>
        public async Task PersistAsync()
        {
            await encryptionProvider.PersistAsync();
        }

        public async Task RestoreAsync()
        {
            await encryptionProvider.RestorePersistedAsync();
        }
    }

}
