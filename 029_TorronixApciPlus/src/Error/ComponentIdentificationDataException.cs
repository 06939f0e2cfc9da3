using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The identification data of a component could not be parsed.
    /// </summary>
    public class ComponentIdentificationDataException : Exception
    {
        internal ComponentIdentificationDataException(byte[] messageData, string message)
            : base(string.Format("{0} Data: {1}", message, messageData == null ? "" : BitConverter.ToString(messageData)))
        {
            MessageData = messageData;
        }

        public byte[] MessageData { get; private set; }
    }
}
