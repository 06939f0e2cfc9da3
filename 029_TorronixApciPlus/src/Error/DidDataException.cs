using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The data of a DID in a response could not be parsed.
    /// </summary>
    public class DidDataException : Exception
    {
        internal DidDataException(ushort did, byte[] messageData, int index, string message, Exception? innerException = null)
            : base(string.Format("DID 0x{0:X4} at index {1}: {2}", did, index, message), innerException)
        {
            Did = did;
            MessageData = messageData;
            Index = index;
        }

        public ushort Did { get; private set; }

        public byte[] MessageData { get; private set; }

        public int Index { get; private set; }
    }
}
