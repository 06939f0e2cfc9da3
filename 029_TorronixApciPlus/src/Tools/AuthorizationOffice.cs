/*
 * Manages login state from a key pair held by an IEncryptionProvider. The provider's public key
 * blob serves as the seed, and RequestNewSeed creates a new key pair. Login decrypts an encrypted
 * login with that provider and keeps the result until Logout. Both random overrides always throw
 * here.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Torronix.ApciPlus.Tools
{
    internal class AuthorizationOffice : IApciPlusAuthorization, IApciPlusAuthorizationInternal, IApciPlusAuthorizationKeyPersister
    {
        private readonly IEncryptionProvider encryptionProvider;

        public AuthorizationOffice(IEncryptionProvider encryptionProvider)
        {
            // This is a static setting, so it affects every RSACryptoServiceProvider created
            // afterwards in the process, not only this instance.
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            this.encryptionProvider = encryptionProvider ?? throw new ArgumentNullException(nameof(encryptionProvider));

        }

        [Obsolete("Method only supported for Windows")]
        public void OverrideRandom(string r)
        {
            throw new NotSupportedException("Method only supported for Windows");
        }

        [Obsolete("Method only supported for Windows")]
        public void OverrideRandomForBackend(string pwd)
        {
            throw new NotSupportedException("Method only supported for Windows");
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
        /// Compares the seed byte by byte with the current public key blob and returns false at
        /// once when the lengths differ. A null seed throws.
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

        public byte[] Login(string customEncryptedXml)
        {
            // The input must be Base64; malformed text throws FormatException before any
            // decryption.
            byte[] login = Convert.FromBase64String(customEncryptedXml);
            ApciPlusLogin = new EncryptedLoginDecryptor(encryptionProvider).Decrypt(login);

            return ApciPlusLogin.UserData;
        }

        public void Logout()
        {
            // Only the login is cleared; the provider's key pair stays in place.
            ApciPlusLogin = null;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ApciPlusLogin ApciPlusLogin { get; private set; }

        /// <summary>
        /// Saving and restoring the key pair are both handed to the encryption provider.
        /// </summary>
        public Task PersistAsync() => encryptionProvider.PersistAsync();

        public Task RestoreAsync() => encryptionProvider.RestorePersistedAsync();
    }
}
