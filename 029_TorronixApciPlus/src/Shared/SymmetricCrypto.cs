using System;
using System.IO;
using System.Security.Cryptography;

namespace Torronix.ApciPlus.Shared
{
  /// <summary>
  /// Generalized symmetric crypto provider
  /// </summary>
  internal class SymmetricCrypto : IDisposable
  {
    /// <summary>
    /// In bits, giving a 32-byte key.
    /// </summary>
    internal const int KeySize = 256;
    private readonly byte[] DefaultIV = [49, 153, 0, 119, 128, 129, 89, 63, 194, 172, 143, 93, 196, 11, 115, 27];

    /// <summary>
    /// Crypto key
    /// </summary>
    public byte[] Key { get; private set; }
    /// <summary>
    /// Initial vector
    /// </summary>
    public byte[] IV { get; private set; }
    /// <summary>
    /// new instance of SymmetricCrypto class with default key and IV.
    /// </summary>
    public SymmetricCrypto() : this(null)
    {
      // With no key supplied, Create generates a random one and stores it in Key. Only the Aes
      // instance is disposed, so the key is kept.
      Create().Dispose(); // Create key
    }
    /// <summary>
    /// new instance of SymmetricCrypto class with default IV.
    /// </summary>
    public SymmetricCrypto(byte[]? key)
    {
      Key = key!;
      IV = DefaultIV;
    }

    /// <summary>
    /// Create an Aes instance
    /// </summary>
    internal Aes Create()
    {
      var rd = Aes.Create();
      rd.KeySize = KeySize;
      rd.IV = IV;
      if (Key != null)
      {
        rd.Key = Key;
      }
      else
      {
        Key = rd.Key;
      }
      return rd;
    }

    /// <summary>
    /// Encrypt byte array
    /// </summary>
    public byte[] Encrypt(byte[]? data)
    {
      // Empty input maps to an empty array, and Decrypt maps it back the same way.
      if (data is null || data.Length == 0)
        return Array.Empty<byte>();

      using var crypto = Create();
      using var transform = crypto.CreateEncryptor();
      using MemoryStream ms = new();
      using CryptoStream cs = new(ms, transform, CryptoStreamMode.Write);

      cs.Write(data, 0, data.Length);
      cs.FlushFinalBlock();
      return ms.ToArray();
    }

    public byte[] EncryptBulk(byte[]? data)
    {
      if (data is null || data.Length == 0)
        return Array.Empty<byte>();

      // The Aes and encryptor are built on the first call and reused, so later changes to Key do
      // not affect them. Dispose releases both.
      _aes ??= Create();
      _encryptor ??= _aes.CreateEncryptor();
      using MemoryStream ms = new();
      using CryptoStream cs = new(ms, _encryptor, CryptoStreamMode.Write);

      cs.Write(data, 0, data.Length);
      cs.FlushFinalBlock();
      return ms.ToArray();
    }
    private Aes? _aes;
    private ICryptoTransform? _encryptor;
    public void Dispose()
    {
      _encryptor?.Dispose();
      _aes?.Dispose();
    }
    /// <summary>
    /// Decrypt byte array
    /// </summary>
    public byte[] Decrypt(byte[]? data)
    {
      if (data is null || data.Length == 0)
         return Array.Empty<byte>();
      using var crypto = Create();
      using var transform = crypto.CreateDecryptor();
      // The whole ciphertext is processed in one call, and invalid padding throws.
      return transform.TransformFinalBlock(data, 0, data.Length);
    }
  }
}
