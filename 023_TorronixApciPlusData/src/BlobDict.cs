/*
 * Stores byte blobs under string keys in two files: a data file that only grows by appends, and an
 * index file mapping each key to an offset and length in it. Set copies a blob into an in-memory
 * buffer and records where it will land. Commit appends the buffer and rewrites the whole index
 * through a temp file that then replaces the old one. Outside a bulk session, every Set commits at
 * once; inside one, commits happen only when the buffer would overflow and when the session ends.
 * Get reads blobs back through one lazily opened read stream, which Close releases.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Torronix.ApciPlus.Data
{
    class BlobDict
    {
        /// <summary>
        /// Paths built from the constructor's base name by adding .bin, .idx and .idx.temp.
        /// </summary>
        string _fileNameData;
        string _fileNameIndex;
        string _fileNameIndexTemp;
        /// <summary>
        /// In-memory copy of the index; FileLength is the committed length of the data file and the
        /// base for new offsets.
        /// </summary>
        Index _index;

        /// <summary>
        /// Pending bytes: _buffer[0.._bufferLength) is appended to the data file on the next
        /// Commit, and _maxBufferLength is the flush threshold.
        /// </summary>
        uint _maxBufferLength;
        byte[] _buffer;
        uint _bufferLength;

        /// <summary>
        /// Set by BulkSession; while true, Set leaves blobs in the buffer instead of committing
        /// each one.
        /// </summary>
        private bool isBulk;

        /// <summary>
        /// Read stream for Get, opened on first use and cleared by Close.
        /// </summary>
        private FileStream _fs;

        /// <summary>
        /// Fills _index from the index bytes in the layout Commit writes: consecutive records of a
        /// 4-byte key length, the UTF-8 key, an 8-byte offset and a 4-byte length. A key "ab" takes
        /// 4+2+8+4 = 18 bytes, so the next record starts 18 bytes later.
        /// </summary>
        private void ParseIdx(byte[] all)
        {
            // An empty index file yields an empty dictionary; the do-while below would otherwise
            // read past the array.
            if(all.Length == 0)
            {
                return;
            }

            uint n = 0;
            do
            {
                byte[] lengthBts = new byte[4];
                Array.Copy(all, n, lengthBts, 0, 4);
                UInt32 keyByteLength = BitConverter.ToUInt32(lengthBts, 0);

                byte[] keyBytes = new byte[keyByteLength];
                Array.Copy(all, n + 4, keyBytes, 0, keyByteLength);
                string key = System.Text.Encoding.UTF8.GetString(keyBytes);

                byte[] sBytes = new byte[8];
                Array.Copy(all, n + 4 + keyByteLength, sBytes, 0, 8);
                UInt64 s = BitConverter.ToUInt64(sBytes, 0);

                byte[] lBytes = new byte[4];
                Array.Copy(all, n + 4 + keyByteLength + 8, lBytes, 0, 4);
                UInt32 l = BitConverter.ToUInt32(lBytes, 0);

                _index.Dictionary.Add(key, new FileEntry { S = s, L = l });

                n += 4 + keyByteLength + 8 + 4;
            }
            while (n < all.Length);
        }

        /// <summary>
        /// A single blob longer than maxBufferLength gets a buffer of its own length, so it is
        /// written on its own.
        /// </summary>
        public BlobDict(string fileName, uint maxBufferLength = 1)
        {
            _fileNameData = fileName + ".bin";
            _fileNameIndex = fileName + ".idx";
            _fileNameIndexTemp = fileName + ".idx.temp";

            _buffer = new byte[maxBufferLength];
            _maxBufferLength = maxBufferLength;
            _bufferLength = 0;

            // Commit deletes the index before moving the temp file into place, so if only the temp
            // file exists, it is the latest fully written index and is promoted.
            if (!File.Exists(_fileNameIndex) && File.Exists(_fileNameIndexTemp))
            {
                File.Move(_fileNameIndexTemp, _fileNameIndex);
            }

            // A temp index left next to a real index is discarded, and the real one is used.
            if (File.Exists(_fileNameIndexTemp))
            {
                File.Delete(_fileNameIndexTemp);
            }

            // Without an index, the data file cannot be interpreted, so it is deleted and the
            // store starts empty.
            if (!File.Exists(_fileNameIndex))
            {
                if(File.Exists(_fileNameData))
                {
                    File.Delete(_fileNameData);
                }
                _index = new Index
                {
                    Dictionary = new Dictionary<string, FileEntry>(),
                    FileLength = 0
                };
                return;
            }

            _index = new Index
            {
                Dictionary = new Dictionary<string, FileEntry>(),
                FileLength = (uint)new FileInfo(_fileNameData).Length
            };

            byte[] idxBytes = File.ReadAllBytes(_fileNameIndex);

            ParseIdx(idxBytes);
        }

        /// <summary>
        /// Wrap the session in using so that Dispose flushes the buffer and turns bulk mode off.
        /// </summary>
        public BulkSession Bulk()
        {
            return new BulkSession(this);
        }
        
        internal class BulkSession : IDisposable
        {
            private readonly BlobDict _dict;

            public BulkSession(BlobDict dict)
            {
                _dict = dict;
                _dict.isBulk = true;
            }

            /// <summary>
            /// Committing before clearing the flag writes whatever is still buffered and saves the
            /// index.
            /// </summary>
            public void Dispose()
            {
                _dict.Commit();
                _dict.isBulk = false;
            }
        }

        private byte[] ConcatenateByteArrays(List<byte[]> arrays)
        {
            int totalLength = 0;

            foreach (var array in arrays)
            {
                totalLength += array.Length;
            }

            byte[] result = new byte[totalLength];

            int offset = 0;

            foreach (var array in arrays)
            {
                Array.Copy(array, 0, result, offset, array.Length);
                offset += array.Length;
            }

            return result;
        }

        /// <summary>
        /// Appends the buffered bytes to the data file, then writes every index entry to the temp
        /// file and swaps it in for the index file. The data is written first so offsets in the
        /// saved index fall inside the data file. With an empty buffer, it just rewrites the index.
        /// </summary>
        private void Commit()
        {
            using (FileStream file = new FileStream(_fileNameData, FileMode.Append))
            {
                file.Write(_buffer, 0, (int)_bufferLength);
            }

            _index.FileLength += _bufferLength;

            if (File.Exists(_fileNameIndexTemp))
            {
                File.Delete(_fileNameIndexTemp);
            }

            using (FileStream idxFs = new FileStream(_fileNameIndexTemp, FileMode.Append))
            {
                foreach (var kvp in _index.Dictionary)
                {
                    byte[] keyArr = System.Text.Encoding.UTF8.GetBytes(kvp.Key);
                    byte[] sArr = BitConverter.GetBytes(kvp.Value.S);
                    byte[] lArr = BitConverter.GetBytes(kvp.Value.L);
                    byte[] keyArrLength = BitConverter.GetBytes(keyArr.Length);

                    List<byte[]> arrays = new List<byte[]> 
                    { 
                        keyArrLength, keyArr, sArr, lArr 
                    };

                    byte[] result = ConcatenateByteArrays(arrays);

                    idxFs.Write(result, 0, result.Length);
                }
            }

            File.Delete(_fileNameIndex);
            File.Move(_fileNameIndexTemp, _fileNameIndex);

            _bufferLength = 0;
        }

        public void Set(string key, byte[] blob)
        {
            // Flush first if the blob would not fit after the buffered bytes, e.g. max 100 with 70
            // buffered and a 40-byte blob.
            if(_bufferLength + blob.Length > _maxBufferLength)
            {
                Commit();
            }

            // The buffer is empty here, so nothing is lost when a longer blob replaces it.
            if (blob.Length > _buffer.Length)
            {
                _buffer = new byte[blob.Length];
            }

            // The offset is where the blob will sit once appended: with FileLength 500 and 30
            // bytes buffered, it is 530.
            FileEntry f = new FileEntry()
            {
                S = _index.FileLength + _bufferLength,
                L = (uint)blob.Length
            };

            // Overwriting a key only redirects the index; the earlier bytes stay in the data file.
            _index.Dictionary[key] = f;
            Array.Copy(blob, 0, _buffer, _bufferLength, blob.Length);
            _bufferLength += (uint)blob.Length;

            if (!isBulk)
            {
                Commit();
            }
        }

        /// <summary>
        /// Returns null for an unknown key; otherwise reads L bytes starting at offset S.
        /// </summary>
        public byte[] Get(string key)
        {
            if (!_index.Dictionary.TryGetValue(key, out FileEntry fEntry))
            {
                return null;
            }

            byte[] outp = new byte[(int)fEntry.L];

            if (_fs == null)
            {
                // FileShare.ReadWrite lets Commit keep appending while this stream stays open.
                _fs = new FileStream(_fileNameData, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }

            _fs.Seek((long)fEntry.S, SeekOrigin.Begin);
            _fs.Read(outp, 0, (int)fEntry.L);

            return outp;
        }

        /// <summary>
        /// A later Get reopens the stream.
        /// </summary>
        public void Close()
        {
            _fs?.Close();
            _fs?.Dispose();
            _fs = null;
        }

        /// <summary>
        /// Location of one blob: S is its byte offset in the data file and L is its length.
        /// </summary>
        internal class FileEntry
        {
            public UInt64 S { get; set; }
            public UInt32 L { get; set; }
        }

        internal class Index
        {
            public Dictionary<string, FileEntry> Dictionary { get; set; }
            public UInt64 FileLength { get; set; }
        }
    }
}
