using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.DoIP.Iso13400;

/// <summary>
/// In ISO13400-2 2014 the transportProtocolControlByte (TPCI) must be confirmed using
/// the a Positive or Negative Acknowledge messages. Previously this
/// was not required. This could lead to timing issues because we do not know the size
/// of the Message sent.
/// Previous timeout setting resulted in Non confirmed request and previous request
/// is uninitialized.
/// This class handles any timing issues and ensures uninitialized calls and no confirms (timeouts).
/// </summary>
internal class ConfirmationCoordinator(BothLogs log)
{
    /// <summary>
    /// Holds one entry per (tester, server) pair, so only one unconfirmed request per pair can be
    /// outstanding.
    /// </summary>
    private readonly AddressPairCollection collection = new(log);

    private readonly Lock _syncObject = new();

    private BothLogs Log = log;

    /// <summary>
    /// Throws if the same pair is already waiting, so a second request to the same server must wait
    /// for the first confirm.
    /// </summary>
    public void Add(ushort testerAddress, ushort serverAddress)
    {
        using var lockScope = _syncObject.EnterScope();
        collection.Add(testerAddress, serverAddress);
    }

    /// <summary>
    /// Returns false when the pair was never added or was already removed, which lets callers raise
    /// a confirm only once per request.
    /// </summary>
    public bool Remove(ushort testerAddress, ushort serverAddress)
    {
        using var lockScope = _syncObject.EnterScope();
        return collection.Remove(testerAddress, serverAddress);
    }

    /// <summary>
    /// Takes a snapshot under the lock and empties the collection, so pending requests can be
    /// failed together without a later ack confirming them again.
    /// </summary>
    public IEnumerable<AddressPair> RemoveAll()
    {
        using var lockScope = _syncObject.EnterScope();
        var result = collection.ToList();
        collection.Clear();
        return result;
    }

    /// <summary>
    /// Keyed by a 32-bit value packed from both addresses, so lookups by pair are direct.
    /// </summary>
    private class AddressPairCollection : KeyedCollection<int, AddressPair>
    {
        public AddressPairCollection(BothLogs log)
        {
            this.log = log;
        }

        private BothLogs log;

        /// <summary>
        /// Add the provided pair of values to the collection.
        /// </summary>
        /// <param name="testerAddress"></param>
        /// <param name="serverAddress"></param>
        /// <exception cref="Exception"></exception>
        public void Add(ushort testerAddress, ushort serverAddress)
        {
            var item = new AddressPair(testerAddress, serverAddress);
            if (Contains(item))
            {
                // The exception is logged and thrown from the same expression.
                throw log.privateLog.Warn(new Exception("Request is already in progress."));
            }
            Add(item);
        }

        /// <summary>
        /// Removes the provided pair of values from the collection.
        /// </summary>
        /// <param name="testerAddress"></param>
        /// <param name="serverAddress"></param>
        public new bool Remove(ushort testerAddress, ushort serverAddress)
        {
            return base.Remove(GetKey(testerAddress, serverAddress));
        }

        protected override int GetKeyForItem(AddressPair item)
        {
            return GetKey(item.Tester, item.Server);
        }

        /// <summary>
        /// Converts the provided pair of values to a unique key representing the pair.
        /// </summary>
        /// <param name="testerAddress"></param>
        /// <param name="serverAddress"></param>
        /// <returns>representing the provided values</returns>
        private static int GetKey(ushort testerAddress, ushort serverAddress)
        {
            // Packs tester into the low 16 bits and server into the high 16 bits (little-endian),
            // e.g. tester 0x0E80, server 0x1001 gives key 0x10010E80; distinct pairs never
            // collide.
            var keyBytes = new byte[]
            {
                (byte)(testerAddress & 0xFF),
                (byte)((testerAddress >> 8) & 0xFF),
                (byte)(serverAddress & 0xFF),
                (byte)((serverAddress >> 8) & 0xFF)
            };

            return BitConverter.ToInt32(keyBytes, 0);
        }
    }
}
