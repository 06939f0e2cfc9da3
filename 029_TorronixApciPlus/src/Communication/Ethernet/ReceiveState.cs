/*
 * Keeps one large receive buffer per receiver, in which bytes arrive at the free tail and are
 * consumed from the front. Received bytes are either written by the caller into the region
 * returned by GetReceiveBuffer and then counted with AccountForReadBytes(int), or copied in by
 * AccountForReadBytes(byte[]). Parsed bytes are released with AccountForProcessedBytes. When the
 * front has been consumed and the tail runs short, the unprocessed bytes are moved to a fresh
 * array so that reading can go on.
 */
using System;
using System.Net.Sockets;

namespace Torronix.ApciPlus.Communication.Ethernet
{
    #region ReceiveState
    internal class ReceiveState<ReceiverType>
    {
        private const int TotalBufferSize = 16384000;
        private const int MinimumBufferSize = 8192;

        public ReceiverType Receiver { get; private set; }

        private Buffer buffer;

        public ReceiveState(ReceiverType receiver)
        {
            Receiver = receiver;
            buffer = new Buffer(new byte[TotalBufferSize], 0, 0);
        }

        public Buffer GetReceiveBuffer()
        {
            // Compacts only when bytes have already been consumed from the front and fewer than
            // 8192 bytes remain free; unprocessed bytes are copied to index 0 of a new array of
            // the full size.
            if (Buffer.DataIndex > 0 && buffer.FreeLength < MinimumBufferSize)
            {
                var newBuffer = new byte[TotalBufferSize];
                Array.Copy(buffer.Array, buffer.DataIndex, newBuffer, 0, buffer.DataLength);
                buffer = new Buffer(newBuffer, 0, buffer.DataLength);
            }
            return buffer;
        }

        public Buffer Buffer => buffer;

        /// <summary>
        /// The data must fit in FreeLength after any compaction, or Array.Copy throws.
        /// </summary>
        public void AccountForReadBytes(byte[] data)
        {
            int length = data.Length;
            Buffer readBuffer = GetReceiveBuffer();
            Array.Copy(data, 0, readBuffer.Array, readBuffer.FreeIndex, length);
            AccountForReadBytes(length);
        }

        public void AccountForReadBytes(int count)
        {
            buffer.IncrementData(count);
        }

        public void AccountForProcessedBytes(int count)
        {
            buffer.DecrementData(count);
        }
    }
    internal class Buffer
    {
        public Buffer(byte[] array, int dataIndex, int dataLength)
        {
            Array = array;
            DataIndex = dataIndex;
            DataLength = dataLength;
        }
        public byte[] Array { get; private set; }
        public int DataIndex { get; private set; }
        public int DataLength { get; private set; }

        public int FreeIndex => DataIndex + DataLength;

        public int FreeLength => Array.Length - FreeIndex;

        public void IncrementData(int count)
        {
            DataLength += count;
        }

        /// <summary>
        /// Consumes bytes from the front. Once everything is consumed the start resets to 0, so the
        /// whole array is free again without a copy; for example, index 100 and length 50 followed
        /// by DecrementData(50) gives index 0 and length 0.
        /// </summary>
        public void DecrementData(int count)
        {
            DataLength -= count;
            DataIndex += count;
            if (DataLength == 0)
            {
                DataIndex = 0;
            }
        }
    }
    #endregion
}
