/*
 * Provides shared adapter lookup for concrete managers that supply the Adapters and Protocols
 * arrays. It can pick the first adapter whose Ping reports Available, or the single Torronix
 * adapter that matches a nickname or a serial number. Each lookup runs inside one static lock
 * shared by all manager instances, so lookups from different threads and different managers run
 * one at a time. Static helpers filter the machine's network interfaces to Ethernet, wireless and
 * loopback types, optionally only those that are up, and test them for IPv4 and IPv6 support.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;

namespace Torronix.ApciPlus.Tools
{
    /// <summary>
    /// Interface to specific AdapterManager and Extended AdapterManager.
    /// Contains methods for finding adapters
    /// </summary>
    public abstract class AdapterManagerBase
    {
        /// <summary>
        /// Static, so one lock covers every subclass and instance, and each lookup holds it for its
        /// whole scan, including Ping and device queries.
        /// </summary>
        internal static readonly Lock LockObj = new Lock();
        public abstract IAdapter[] Adapters { get; }
        public abstract IProtocol[] Protocols { get; }

        /// <summary>
        /// The protocol argument is not consulted. The result is the first adapter in Adapters
        /// order whose Ping returns Available, or null when none does or the array is empty. An
        /// exception from Ping is not caught and leaves the scan.
        /// </summary>
        public IAdapter GetAvailableAdapter(IProtocol protocol)
        {
            using (LockObj.EnterScope())
            {
                foreach (IAdapter adapter in Adapters)
                {
                    if( adapter.Ping( out _ ) == Availability.Available)
                    {
                        return adapter;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Scans every adapter instead of stopping at the first match, so that duplicates are
        /// detected. Adapters that are not ITorronixAdapter are skipped, and an exception while
        /// reading a nickname is swallowed so that one unreachable adapter does not end the search.
        /// The first match is kept, a second match makes the method throw AdapterManagerException
        /// after the scan, and no match returns null.
        /// </summary>
        public IAdapter GetAdapterByNickname(string nickname)
        {
            using (LockObj.EnterScope())
            {
                bool recovered = false;
                IAdapter aLocalAdapter = null;

                Exception exception = null;

                foreach (IAdapter anAdapter in Adapters)
                {
                    try
                    {
                        if (anAdapter is ITorronixAdapter torronixAdapter &&
                            torronixAdapter.GetNickname() == nickname)
                        {
                            if (!recovered)
                            {
                                aLocalAdapter = anAdapter;
                                recovered = true;
                            }
                            else
                            {
                                // Recorded rather than thrown here, because a throw inside this
                                // try would be swallowed by the empty catch below.
                                exception = new AdapterManagerException($"Multiple adapters with nickname: {nickname} was encountered, please fix this. ");
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (exception != null)
                {
                    throw exception;
                }
                return aLocalAdapter;
            }
        }
        /// <summary>
        /// Uses the same scan and duplicate rule as GetAdapterByNickname and compares against the
        /// decimal text of serialnumber, so 1234 matches only "1234" and not "01234".
        /// </summary>
        public IAdapter GetAdapterBySerialnumber(ushort serialnumber)
        {
            using (LockObj.EnterScope())
            {
                bool recovered = false;
                IAdapter aLocalAdapter = null;

                Exception exception = null;

                foreach (IAdapter anAdapter in Adapters)
                {
                    try
                    {
                        if (anAdapter is ITorronixAdapter torronixAdapter && torronixAdapter.GetSerialNumber() == serialnumber.ToString())
                        {
                            if (!recovered)
                            {
                                aLocalAdapter = anAdapter;
                                recovered = true;
                            }
                            else
                            {
                                exception = new AdapterManagerException($"Multiple adapters with serial number: {serialnumber} was encountered, please fix this. ");
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (exception != null)
                {
                    throw exception;
                }
                return aLocalAdapter;
            }
        }

        /// <summary>
        /// Interface types are filtered by GetNics, and here only those whose OperationalStatus is
        /// Up are kept. Status is checked when the result is enumerated.
        /// </summary>
        internal static IEnumerable<NetworkInterface> GetOperationalNics()
        {
            return GetNics().Where(nic => nic.OperationalStatus == OperationalStatus.Up);
        }

        private static IEnumerable<NetworkInterface> GetNics()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Where(IsWantedNetworkInterfaceType);
        }

        internal static bool SupportsIPv4(NetworkInterface adapter)
        {
            return adapter.Supports(NetworkInterfaceComponent.IPv4);
        }

        internal static bool SupportsIPv6(NetworkInterface adapter)
        {
            return adapter.Supports(NetworkInterfaceComponent.IPv6);
        }

        /// <summary>
        /// Keeps Ethernet, 802.11 wireless and loopback interfaces. Every other interface type is
        /// excluded.
        /// </summary>
        private static bool IsWantedNetworkInterfaceType(NetworkInterface adapter)
        {
            return (adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                 || adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211
                 || adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback);
        }
    }
}
