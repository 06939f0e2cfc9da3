using System;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    /* To allow some synchronization-less receiving,
     * this class handles the buffering of data depending
     * on receiving. The Buffer contains
     * - DataLength  Length of valid data
     * - DataIndex   First valid data
     * - FreeLength  Length of free buffer space
     * - FreeIndex   First free buffer space
     * 
     * For the Receiving thread, FreeIndex and FreeLength are of importance,
     * and this is what is provided via GetReceiveBuffer.
     * When data is received, there is AccountForReadBytes which increases
     * DataLength.
     * 
     * For the Processing thread, DataLength and DataIndex are of importance:
     * AccountForProcessedBytes() decrements DataLength and advances DataIndex.
     */

    internal class ReceiveState<ReceiverType>
    {
        //Overall buffer length set to 16,384,000 bytes.
        //When the free space gets too small, the unprocessed data
        //is moved to the start of a new buffer.
        const int totalBufferSize = 16384000;
        /// <summary>
        /// Once the free space after the data falls below this, unprocessed data is compacted to
        /// the start of a new buffer.
        /// </summary>
        const int minimumBufferSize = 8192;

        public ReceiverType Receiver { get; private set; }

        private Buffer buffer;

        public ReceiveState(ReceiverType receiver)
        {
            Receiver = receiver;

            buffer = null;
            buffer = new Buffer(new byte[totalBufferSize], 0, 0);
        }

        // Provides free buffer space for receiving thread
        // yes, this may render an access violation exception
        // when two threads try get and receive, if only
        // one thread is intended to get and receive
        public Buffer GetReceiveBuffer()
        {
            //Ran out of Buffer Space? move the non-parsed data
            //to the start of a new buffer and start again.
            if (Buffer.DataIndex > 0 && buffer.FreeLength < minimumBufferSize)
            {
                byte[] tempBuffer = new byte[totalBufferSize];

                // Only the unprocessed bytes are copied. For example, DataIndex 16,380,000 and
                // DataLength 100 become DataIndex 0 and DataLength 100 in the new array.
                Array.Copy(buffer.Array, buffer.DataIndex, tempBuffer, 0, buffer.DataLength);
                int dataLength = buffer.DataLength;
                buffer = null;
                buffer = new Buffer(tempBuffer, 0, dataLength);
            }

            // Callers have to use the returned instance, because a compaction replaces the Buffer
            // object and any reference taken earlier goes stale.
            return buffer;
        }

        public Buffer Buffer => buffer;

        // Counts up data length for processing thread
        // copies the received data into the buffer.
        public void AccountForReadBytes(byte[] data)
        {
            int length = data.Length;
            Buffer buff = GetReceiveBuffer();
            // The data is written at FreeIndex with no check against FreeLength, so a block larger
            // than the free space makes Array.Copy throw.
            Array.Copy(data, 0, buff.Array, buff.FreeIndex, length);
            // The length is counted only after the copy, so the processing side never sees bytes
            // that are not written yet.
            AccountForReadBytes(length);
        }

        public void AccountForReadBytes(int count)
        {
            buffer.IncrementData(count);
        }

        // Counts down data length for processing thread
        // Data is "read" when processed. Based on whether all data is processed
        // indecies are reset
        public void AccountForProcessedBytes(int count)
        {
            buffer.DecrementData(count);
        }

        public void ClearBuffer()
        {
            Buffer.Clear();
        }

    }
    /// <summary>
    /// Holds valid data in [DataIndex, DataIndex + DataLength); the free space runs from FreeIndex
    /// to the end of the array.
    /// </summary>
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
            DataLength = DataLength + count;
        }

        public void DecrementData(int count)
        {
            DataLength = DataLength - count;
            DataIndex = DataIndex + count;
            // When all data has been processed, the buffer rewinds to the start, so later reads
            // reuse the front of the array without a compaction.
            if (DataLength == 0)
            {
                DataIndex = 0;
            }
        }

        public void Clear()
        {

            DataIndex = 0;
            DataLength = 0;
        }

        public override string ToString()
        {
            return Utilities.FormattedArray<byte>.Format("{0:X2}", " ", Array, DataLength, DataIndex);
        }
    }
}
