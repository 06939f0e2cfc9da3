/*
 * Serializes an IDataSet1 as one opaque buffer instead of its fields. WriteJson packs the part
 * number and three optional password blocks into a fixed byte layout and fills missing blocks with
 * random bytes. It then interleaves every byte with a random one and AES-encrypts the result under
 * a key stretched from the static key; the bytes travel as the buffer of a new DataSet1 handed to
 * the base writer. Deserialize runs the steps backwards: Base64-decode Buffer, decrypt, keep every
 * other byte, split by the fixed lengths, and rebuild each password object only when its flag is
 * 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProdComOnline.Types.Domain.Software;

namespace ProdComOnline.Types.JsonConverters
{
    public class DataSet1Converter : JsonConverterBase<IDataSet1, DataSet1>
    {
        #region Fields

        /// <summary>
        /// Raw input to CreateDeriveBytes; both directions must use the same bytes, or decryption
        /// throws or yields wrong bytes.
        /// </summary>
        private static readonly byte[] key = Encoding.UTF8.GetBytes("<data-set-encryption-key>");

        #endregion

        #region Methods

        #region WriteJson

        /// <summary>
        /// value must implement IDataSet1, or the cast throws; a null value fails at the first
        /// property read.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dataSet1 = (IDataSet1)value;

            // The part number is written as 4 big-endian bytes, e.g. 0x01020304 gives 01 02 03 04.
            var partNumberBytes = GetBytes(dataSet1.PartNumber);

            // Each optional block follows a flag byte. An absent block is replaced by random bytes
            // of the same size from its GetBytes overload, so the header is always 11 bytes and
            // only the flag tells the reader to ignore the filler.
            var hasRamPasswordByte = (byte)(dataSet1.RamPassword != null ? 1 : 0);
            var ramPasswordBytes = GetBytes(dataSet1.RamPassword);

            var hasFlashPasswordByte = (byte)(dataSet1.FlashPassword != null ? 1 : 0);
            var flashPasswordBytes = GetBytes(dataSet1.FlashPassword);

            // The flag is 1 only for a non-null, non-empty dictionary, which is exactly when
            // GetBytes emits a count byte plus 9 bytes per entry; otherwise 17 random bytes
            // follow.
            var hasEepromPasswordByte = (byte)(dataSet1.EepromPasswords != null && dataSet1.EepromPasswords.Any() ? 1 : 0);
            var eepromPasswordsBytes = GetBytes(dataSet1.EepromPasswords);

            // Layout: part number (4), RAM flag (1), RAM (2), flash flag (1), flash (2), EEPROM
            // flag (1), EEPROM block. Example with two EEPROM entries: 11 + 1 + 18 = 30 bytes,
            // scrambled to 60, padded by AES to 64, plus a 16-byte IV gives 80 bytes.
            var joinBuffer = JoinBytes(partNumberBytes, hasRamPasswordByte, ramPasswordBytes, hasFlashPasswordByte, flashPasswordBytes, hasEepromPasswordByte, eepromPasswordsBytes);

            var scrambledBytes = ScrambleBytes(joinBuffer);
            var encryptedBytes = EncryptBytes(scrambledBytes, key);

            // The output object carries only the encrypted buffer; Deserialize reads it back from
            // a property named Buffer.
            var converted = new DataSet1();
            converted.SetBuffer(encryptedBytes);

            base.WriteJson(writer, converted, serializer);
        }

        #endregion

        #region Deserialize

        protected override IDataSet1 Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
        {
            // First throws InvalidOperationException when no property is named Buffer (ignoring
            // case), and FromBase64String throws on malformed text.
            var property = jObject.Properties().First(p => p.Path.Equals("Buffer", StringComparison.OrdinalIgnoreCase));
            var buffer = Convert.FromBase64String(property.Value.ToString());

            // This mirrors WriteJson in reverse: decrypt first, then drop the interleaved random
            // bytes.
            var descryptedBytes = DecryptBytes(buffer, key);
            var descrambledBytes = DescrambleBytes(descryptedBytes);

            // Splits off the fixed 11-byte header; SplitBytes throws ArgumentException when fewer
            // than 11 bytes remain.
            var byteArrays = SplitBytes(descrambledBytes, 4, 1, 2, 1, 2, 1);

            var partNumberBytes = byteArrays[0];
            var hasRamPwd = (byteArrays[1][0] == 1);
            var ramPwdBytes = byteArrays[2];
            var hasFlashPwd = (byteArrays[3][0] == 1);
            var flashPwdBytes = byteArrays[4];
            var hasEepromPwd = (byteArrays[5][0] == 1);

            // Everything after the header is the EEPROM block. In the two-entry example, 30 - 11 =
            // 19 bytes: a count byte and two 9-byte entries.
            var eepromOffset = byteArrays.Sum(b => b.Length);
            var byteCount = descrambledBytes.Length - eepromOffset;
            var eepromPwdBytes = new byte[byteCount];
            Array.Copy(descrambledBytes, eepromOffset, eepromPwdBytes, 0, byteCount);

            // The flags decide presence; filler bytes written for absent blocks are read here but
            // discarded inside the Get methods.
            var ramPwd = GetRamPassword(hasRamPwd, ramPwdBytes);
            var flashPwd = GetFlashPassword(hasFlashPwd, flashPwdBytes);
            var eeprom = GetEepromPasswords(hasEepromPwd, eepromPwdBytes);

            return new DataSet1
            {
                PartNumber = GetUint(partNumberBytes),
                RamPassword = ramPwd,
                FlashPassword = flashPwd,
                EepromPasswords = eeprom
            };
        }

        /// <summary>
        /// Returns null unless the flag is 1. SplitBytes always yields 2 bytes for this block, so
        /// both indexes are in range.
        /// </summary>
        private IDataSet1RamPassword GetRamPassword(bool hasRamPwd, byte[] ramPwd)
        {
            if (!hasRamPwd || ramPwd == null || !ramPwd.Any())
            {
                return null;
            }

            return new DataSet1RamPassword
            {
                PasswordReadWriteHighByte = ramPwd[0],
                PasswordReadWriteLowByte = ramPwd[1]
            };
        }

        /// <summary>
        /// Same rule as GetRamPassword, applied to the flash read pair.
        /// </summary>
        private IDataSet1FlashPassword GetFlashPassword(bool hasFlashPwd, byte[] flashPwd)
        {
            if (!hasFlashPwd || flashPwd == null || !flashPwd.Any())
            {
                return null;
            }

            return new DataSet1FlashPassword
            {
                PasswordReadHighByte = flashPwd[0],
                PasswordReadLowByte = flashPwd[1]
            };
        }

        /// <summary>
        /// The first byte is the entry count, and entry i starts at offset 1 + 9 * i; with count 2,
        /// bytes 1..9 and 10..18 are read. Array.Copy throws if the count exceeds the bytes
        /// present. Entries are keyed by their own AreaNumber, so two entries with the same area
        /// make Add throw.
        /// </summary>
        private IReadOnlyDictionary<byte, IDataSet1EepromPassword> GetEepromPasswords(bool hasEepromPwd, byte[] eepromPwds)
        {
            if (!hasEepromPwd || eepromPwds == null || !eepromPwds.Any())
            {
                return null;
            }

            var count = eepromPwds[0];
            var eepromPasswords = new Dictionary<byte, IDataSet1EepromPassword>(count);

            for (var i = 0; i < count; i++)
            {
                var eepromPwd = new byte[9];
                Array.Copy(eepromPwds, i * eepromPwd.Length + 1, eepromPwd, 0, eepromPwd.Length);

                var pwd = GetEepromPassword(eepromPwd);

                eepromPasswords.Add(pwd.AreaNumber, pwd);
            }

            return eepromPasswords;
        }

        /// <summary>
        /// Bytes 0-4 hold the area and the read and read-write high/low bytes; bytes 5-8 hold the
        /// big-endian checksum address.
        /// </summary>
        private IDataSet1EepromPassword GetEepromPassword(byte[] eepromPwd)
        {
            return new DataSet1EepromPassword
            {
                AreaNumber = eepromPwd[0],
                PasswordReadHighByte = eepromPwd[1],
                PasswordReadLowByte = eepromPwd[2],
                PasswordReadWriteHighByte = eepromPwd[3],
                PasswordReadWriteLowByte = eepromPwd[4],
                ChecksumAddress = GetUint(eepromPwd.Skip(5).ToArray())
            };
        }

        #endregion

        #region Bytes Utils

        /// <summary>
        /// Copies consecutive slices of the given lengths from the start of buffer and leaves
        /// trailing bytes to the caller. With no lengths it returns null.
        /// </summary>
        private static byte[][] SplitBytes(byte[] buffer, params int[] lengths)
        {
            if (lengths == null || !lengths.Any())
            {
                return null;
            }

            var result = new byte[lengths.Length][];
            var bufferIndex = 0;

            for (var i = 0; i < lengths.Length; i++)
            {
                var len = lengths[i];
                var array = new byte[len];
                Array.Copy(buffer, bufferIndex, array, 0, len);
                result[i] = array;
                bufferIndex += len;
            }

            return result;
        }

        #region Encrypt

        /// <summary>
        /// Uses AES with a 32-byte derived key and the RijndaelManaged defaults of 128-bit blocks,
        /// CBC and PKCS7 padding. A fresh random IV per call makes the same input encrypt
        /// differently each time, and prepending it lets DecryptBytes take back the first 16 bytes.
        /// </summary>
        private byte[] EncryptBytes(byte[] buffer, byte[] key)
        {
            var aes = new RijndaelManaged();
            aes.Key = CreateDeriveBytes(key, 32);

            using (aes)
            {
                aes.GenerateIV();

                using (var encryptor = aes.CreateEncryptor())
                {
                    using (var stream = new MemoryStream())
                    {
                        using (var crypto = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
                        {
                            crypto.Write(buffer, 0, buffer.Length);
                            crypto.Flush();
                            // Closing the CryptoStream writes the final padded block, so it must
                            // happen before the bytes are read. ToArray still works on a closed
                            // MemoryStream.
                            crypto.Close();
                            stream.Close();

                            var bytes = stream.ToArray();
                            return aes.IV.Concat(bytes).ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Doubles the length, with real bytes at even indexes and random bytes at odd ones; for
        /// example, [A, B] becomes [A, r0, B, r1].
        /// </summary>
        private byte[] ScrambleBytes(byte[] buffer)
        {
            var trash = CreateRandomBytes((uint)buffer.Length);
            var scrambled = new byte[buffer.Length * 2];

            for (var i = 0; i < buffer.Length; i++)
            {
                scrambled[i * 2] = buffer[i];
                scrambled[i * 2 + 1] = trash[i];
            }

            return scrambled;
        }

        /// <summary>
        /// Concatenates byte and byte[] arguments in order, into a buffer sized by GetLength. Both
        /// methods skip arguments of any other type, including null, so size and content stay
        /// consistent.
        /// </summary>
        private byte[] JoinBytes(params object[] bytes)
        {
            var joinBuffer = new byte[GetLength(bytes)];
            var index = 0;

            foreach (var value in bytes)
            {
                if (value is byte)
                {
                    var b = (byte)value;
                    joinBuffer[index++] = b;
                }
                else if (value is byte[])
                {
                    var array = (byte[])value;
                    Array.Copy(array, 0, joinBuffer, index, array.Length);
                    index += array.Length;
                }
            }

            return joinBuffer;
        }

        private int GetLength(params object[] bytes)
        {
            if (bytes == null || !bytes.Any())
            {
                return 0;
            }

            var sum = 0;

            foreach (var value in bytes)
            {
                if (value is byte)
                {
                    sum++;
                }
                else if (value is byte[])
                {
                    var array = (byte[])value;
                    sum += array.Length;
                }
            }

            return sum;
        }

        /// <summary>
        /// Runs PBKDF2 with 65536 iterations and a salt that is the SHA-512 hash of the key itself,
        /// so one key always yields the same AES key. The derivation reruns on every encrypt and
        /// decrypt call.
        /// </summary>
        private static byte[] CreateDeriveBytes(byte[] keyBytes, int size)
        {
            using (var sha512 = SHA512.Create())
            {
                var salt = sha512.ComputeHash(keyBytes);
                using (var derivedBytes = new Rfc2898DeriveBytes(keyBytes, salt, 65536))
                {
                    return derivedBytes.GetBytes(size);
                }
            }
        }

        private static byte[] GetBytes(IDataSet1RamPassword ramPassword)
        {
            if (ramPassword == null)
            {
                return CreateRandomBytes(2);
            }

            return new byte[]
            {
                ramPassword.PasswordReadWriteHighByte,
                ramPassword.PasswordReadWriteLowByte
            };
        }

        private static byte[] GetBytes(IDataSet1FlashPassword flashPassword)
        {
            if (flashPassword == null)
            {
                return CreateRandomBytes(2);
            }

            return new byte[]
            {
                flashPassword.PasswordReadHighByte,
                flashPassword.PasswordReadLowByte
            };
        }

        /// <summary>
        /// Writes a count byte plus 9 bytes per value in dictionary order. Only each value's
        /// AreaNumber is written, not the dictionary key. The count is cast to byte, so 256 entries
        /// would store 0. The 17 random bytes for the empty case are ignored on read because the
        /// flag is 0.
        /// </summary>
        private static byte[] GetBytes(IReadOnlyDictionary<byte, IDataSet1EepromPassword> eepromPasswords)
        {
            if (eepromPasswords == null || !eepromPasswords.Any())
            {
                return CreateRandomBytes(17);
            }

            var count = eepromPasswords.Count;
            var buffer = new byte[count * 9 + 1];
            buffer[0] = (byte)count;

            var pwds = eepromPasswords.Values.ToList();

            for (var i = 0; i < count; i++)
            {
                var eepromPwd = pwds[i];
                var eepromPwdBytes = GetBytes(eepromPwd);
                Array.Copy(eepromPwdBytes, 0, buffer, eepromPwdBytes.Length * i + 1, eepromPwdBytes.Length);
            }

            return buffer;
        }

        /// <summary>
        /// A null entry value becomes 9 random bytes, which the reader turns into an entry with a
        /// random area number.
        /// </summary>
        private static byte[] GetBytes(IDataSet1EepromPassword eepromPassword)
        {
            if (eepromPassword == null)
            {
                return CreateRandomBytes(9);
            }

            var bytes = new byte[9];
            bytes[0] = eepromPassword.AreaNumber;
            bytes[1] = eepromPassword.PasswordReadHighByte;
            bytes[2] = eepromPassword.PasswordReadLowByte;
            bytes[3] = eepromPassword.PasswordReadWriteHighByte;
            bytes[4] = eepromPassword.PasswordReadWriteLowByte;

            var checksumBytes = GetBytes(eepromPassword.ChecksumAddress);
            Array.Copy(checksumBytes, 0, bytes, 5, checksumBytes.Length);

            return bytes;
        }

        /// <summary>
        /// Produces big-endian bytes on every platform by reversing only on little-endian machines;
        /// for example, 258 gives 00 00 01 02.
        /// </summary>
        private static byte[] GetBytes(uint number)
        {
            var buffer = BitConverter.GetBytes(number);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(buffer);
            }

            return buffer;
        }

        /// <summary>
        /// Fills the buffer from the cryptographic random generator; length 0 gives an empty array.
        /// </summary>
        private static byte[] CreateRandomBytes(uint length)
        {
            var buffer = new byte[length];
            RandomNumberGenerator.Fill(buffer);
            return buffer;
        }

        #endregion

        #region Decrypt

        /// <summary>
        /// Expects a 16-byte IV followed by ciphertext, as EncryptBytes writes it. A wrong key or
        /// damaged data can throw CryptographicException when the stream closes and the padding is
        /// checked.
        /// </summary>
        private byte[] DecryptBytes(byte[] buffer, byte[] key)
        {
            var aes = new RijndaelManaged();
            aes.Key = CreateDeriveBytes(key, 32);

            using (aes)
            {
                aes.IV = buffer.Take(16).ToArray();
                var bytes = buffer.Skip(16).ToArray();

                using (var decryptor = aes.CreateDecryptor())
                {
                    using (var stream = new MemoryStream())
                    {
                        using (var crypto = new CryptoStream(stream, decryptor, CryptoStreamMode.Write))
                        {
                            crypto.Write(bytes, 0, bytes.Length);
                            crypto.Flush();
                            crypto.Close();
                            stream.Close();

                            return stream.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the even-index bytes; an odd length drops the last byte, so length 61 gives 30.
        /// </summary>
        private byte[] DescrambleBytes(byte[] buffer)
        {
            var len = buffer.Length / 2;
            var decrambled = new byte[len];

            for (var i = 0; i < len; i++)
            {
                decrambled[i] = buffer[i * 2];
            }

            return decrambled;
        }

        /// <summary>
        /// Requires exactly 4 bytes and otherwise returns 0. It reverses the array in place on
        /// little-endian machines, which changes the caller's array.
        /// </summary>
        private static uint GetUint(byte[] buffer)
        {
            if (buffer == null || buffer.Length != 4)
            {
                return 0;
            }

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(buffer);
            }

            return BitConverter.ToUInt32(buffer, 0);
        }

        #endregion

        #endregion

        #endregion
    }
}
