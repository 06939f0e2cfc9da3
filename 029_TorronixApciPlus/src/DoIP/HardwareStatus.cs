/*
 * Reports DoIP connection state as a read-only list of per-address entries. Each entry holds a
 * connected flag, a remote IP address and a routing activation result. A status is built either
 * for a single address or around an existing list. Enumeration, Count and both indexers read that
 * list directly, and ToString writes one entry per line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;

namespace Torronix.ApciPlus.DoIP
{
    internal class DoipHardwareStatus : IDoipHardwareStatus
    {
        private List<IDoipConnectionStatus> list;

        public DoipHardwareStatus(bool isConnected,
                                  IPAddress remoteIpAddress,
                                  RoutingActivationResponseCode activationStatus)
        {
            list = new List<IDoipConnectionStatus>() { new DoipConnectionStatus(isConnected, remoteIpAddress, activationStatus) };
        }

        /// <summary>
        /// The list is stored as given, not copied, so later changes to it show through every
        /// member here.
        /// </summary>
        public DoipHardwareStatus(List<IDoipConnectionStatus> list)
        {
            this.list = list;
        }

        public override string ToString()
        {
            // Each entry ends with a line break, so the text ends with a newline, and an empty
            // list gives an empty string.
            StringBuilder sb = new StringBuilder();
            foreach (var item in list)
            {
                sb.AppendLine(item.ToString());
            }
            return sb.ToString();
        }

        #region IHardwareStatus
        public IEnumerator<IDoipConnectionStatus> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// Indices outside 0 to Count minus 1 throw ArgumentOutOfRangeException from the list.
        /// </summary>
        public IDoipConnectionStatus this[int index]
        {
            get { return list[index]; }
        }

        /// <summary>
        /// Finds the first entry whose address equals ip by value, so with duplicates the first one
        /// wins. An unknown address throws KeyNotFoundException instead of returning false. Equals
        /// is called on each entry's address, so entries need a non-null address.
        /// </summary>
        public bool this[IPAddress ip]
        {
            get
            {
                var vehicle = list.FirstOrDefault(s => s.RemoteIpAddress.Equals(ip));
                if (vehicle != null)
                {
                    return vehicle.IsConnected;
                }

                throw new KeyNotFoundException($"No connection found for Ip: {ip}");
            }
        }

        #endregion
    }

    internal class DoipConnectionStatus : IDoipConnectionStatus
    {
        public DoipConnectionStatus(bool isConnected,
                                    IPAddress remoteIpAddress,
                                    RoutingActivationResponseCode routingActivationStatus)
        {
            IsConnected = isConnected;
            RemoteIpAddress = remoteIpAddress;
            RoutingActivationStatus = routingActivationStatus;
        }

        public bool IsConnected { get; }
        public IPAddress RemoteIpAddress { get; }
        public RoutingActivationResponseCode RoutingActivationStatus { get; }

        public override string ToString()
        {
            // A connected entry reads "Connected to <address>. Routing activation: " followed by
            // the enum value's name.
            return $"{(IsConnected ? "Connected to" : "Trying to connect to")} {RemoteIpAddress.ToString()}. Routing activation: {RoutingActivationStatus.ToString()}";
        }
    }
}
