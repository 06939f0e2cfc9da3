/*
 * Signs, verifies, encrypts and decrypts with 4096-bit RSA, and packs data with its signature.
 * AsymmetricCrypto holds a CSP key blob. Each operation builds a provider from it through Create
 * and disposes that provider afterwards. SignedData stores the signature and data in one array,
 * signature first.
 */
using System;
using System.Security.Cryptography;

namespace Torronix.ApciPlus.Shared
{
    /// <summary>
    /// Blob layout is KeyByteSize (512) signature bytes followed by the data bytes.
    /// </summary>
    internal class SignedData
    {
        public byte[] Blob { get; private set; }

        public byte[] GetData()
        {
            // Example: a 612-byte blob yields 100 data bytes, copied from offset 512. A blob
            // shorter than 512 bytes gives a negative length.
            var length = Blob.Length - AsymmetricCrypto.KeyByteSize;
            var data = new byte[length];
            Array.Copy(Blob, AsymmetricCrypto.KeyByteSize, data, 0, length);
            return data;
        }

        public byte[] GetSignature()
        {
            var signature = new byte[AsymmetricCrypto.KeyByteSize];
            Array.Copy(Blob, signature, AsymmetricCrypto.KeyByteSize);
            return signature;
        }

        public SignedData(byte[] blob)
        {
            Blob = blob;
        }

        /// <summary>
        /// Writes the signature at offset 0 and the data right after it. GetSignature assumes the
        /// signature is exactly KeyByteSize bytes long.
        /// </summary>
        public SignedData(byte[] data, byte[] signature)
        {
            Blob = new byte[data.Length + signature.Length];
            Array.Copy(signature, Blob, signature.Length);
            Array.Copy(data, 0, Blob, signature.Length, data.Length);
        }
    }

    internal class AsymmetricCrypto
    {
        private const int KeyBitLength = 4096;
        private const bool UsePkcsV15Padding = false;
        private byte[] cspBlob;

        /// <summary>
        /// Set once per process before any instance exists, so every RSACryptoServiceProvider
        /// created here uses the machine key store.
        /// </summary>
        static AsymmetricCrypto()
        {
            RSACryptoServiceProvider.UseMachineKeyStore = true;
        }

        /// <summary>
        /// 4096 bits / 8 = 512 bytes, which is the size of a signature from this key.
        /// </summary>
        public static int KeyByteSize { get { return KeyBitLength / 8; } }

        public AsymmetricCrypto() { }

        public AsymmetricCrypto(byte[] cspBlob)
        {
            this.cspBlob = cspBlob;
        }

        public AsymmetricCrypto(RSAParameters parameters)
        {
            using (var rsa = new RSACryptoServiceProvider(KeyBitLength))
            {
                rsa.ImportParameters(parameters);
                cspBlob = rsa.ExportCspBlob(true);
            }
        }

        public AsymmetricCrypto(string cspBlobBase64)
        {
            cspBlob = Convert.FromBase64String(cspBlobBase64);
        }

        public string ExportCspBlobBase64(bool includePrivateParameters)
        {
            return Convert.ToBase64String(ExportCspBlob(includePrivateParameters));
        }

        public byte[] ExportCspBlob(bool includePrivateParameters)
        {
            using (var rsa = Create())
            {
                return rsa.ExportCspBlob(includePrivateParameters);
            }
        }

        public RSAParameters ExportParameters(bool includePrivateParameters)
        {
            using (var rsa = Create())
            {
                return rsa.ExportParameters(includePrivateParameters);
            }
        }

        /// <summary>
        /// Without a blob, the new provider's generated key pair (private part included) is stored
        /// in cspBlob. Later calls therefore reuse the same key instead of generating a new one
        /// each time. If import fails, the provider is disposed before the exception is rethrown.
        /// </summary>
        private RSACryptoServiceProvider Create()
        {
            var rsa = new RSACryptoServiceProvider(KeyBitLength);
            try
            {
                if (cspBlob != null)
                {
                    rsa.ImportCspBlob(cspBlob);
                }
                else
                {
                    cspBlob = rsa.ExportCspBlob(true);
                }
            }
            catch
            {
                rsa.Dispose();
                throw;
            }
            return rsa;
        }

        public byte[] Encrypt(byte[] data)
        {
            // Null or empty input returns an empty array without touching a key, so no key is
            // generated for it.
            if (data == null || data.Length == 0)
            {
                return new byte[0];
            }
            using (var rsa = Create())
            {
                // The true argument selects OAEP padding; Decrypt uses the same setting, so the
                // two must match.
                return rsa.Encrypt(data, true);
            }
        }

        public byte[] Decrypt(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return new byte[0];
            }
            using (var rsa = Create())
            {
                return rsa.Decrypt(data, true);
            }
        }

        public byte[] Sign(byte[] data)
        {
            using (var rsa = Create())
            {
                // Hashes with SHA-256; VerifyData must use the same hash for a signature to
                // verify.
                return rsa.SignData(data, SHA256.Create());
            }
        }

        public bool VerifyData(byte[] data, byte[] signature)
        {
            using (var rsa = Create())
            {
                return rsa.VerifyData(data, SHA256.Create(), signature);
            }
        }
    }
}
