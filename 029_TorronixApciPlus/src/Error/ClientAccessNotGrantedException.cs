using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A client was refused access because clients of higher priority, or earlier in line, hold or
    /// wait for it.
    /// </summary>
    public class ClientAccessNotGrantedException : Exception
    {
        internal ClientAccessNotGrantedException(uint numberOfClientsInLine, int clientPriority, int highestPriority)
            : base(string.Format("Access not granted: {0} client(s) in line, client priority {1}, highest priority {2}.", numberOfClientsInLine, clientPriority, highestPriority))
        {
            NumberOfClientsInLine = numberOfClientsInLine;
            ClientPriority = clientPriority;
            HighestPriority = highestPriority;
        }

        public uint NumberOfClientsInLine { get; private set; }

        public int ClientPriority { get; private set; }

        public int HighestPriority { get; private set; }
    }
}
