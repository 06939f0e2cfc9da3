/*
 * Sends DoIP traffic to several vehicle entities, one carrier per IP address, and presents them as
 * one network layer. Functional requests go to every carrier. Physical requests go to the carrier
 * routed for the target address, or to every carrier when no route is known. Routes start from the
 * vehicle's entity logical addresses and grow as indications arrive from new source addresses.
 * Confirms for requests sent to every carrier are merged so that the caller sees one result. The
 * routing table and pending-result map are shared with carrier event callbacks and are guarded by
 * one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    #region Iso13400TesterConnectionAgent

    class Iso13400TesterConnectionAgent : IIso13400NetworkLayer, IParentConnection, IEquatable<ICarrier>
    {
        #region Private Fields
        
        private readonly IDoipVehicle vehicle;
        

        /// <summary>
        /// Filled once in the constructor and not changed later, so it is read without the lock.
        /// </summary>
        private readonly List<Iso13400TesterCarrier> carriers = new List<Iso13400TesterCarrier>();
        /// <summary>
        /// Maps a logical address to the carrier that reaches it. Several addresses may map to the
        /// same carrier.
        /// </summary>
        private Dictionary<ushort, Iso13400TesterCarrier> routingTable = new Dictionary<ushort, Iso13400TesterCarrier>();
        /// <summary>
        /// Target addresses whose physical request went to every carrier, each with the failure
        /// results collected so far.
        /// </summary>
        private Dictionary<ushort, List<DoIp_Result>> multicastedAddresses = new Dictionary<ushort, List<DoIp_Result>>();
        private readonly Lock syncObject = new Lock();
        
        #endregion

        #region Private Static Fields
        private static readonly DoubleLog log = new DoubleLog(typeof(Iso13400TesterConnectionAgent));
        #endregion

        #region Internal Methods, Construction

        internal Iso13400TesterConnectionAgent(IDoipVehicle vehicle, EthernetConnection ethConnection = null)
        {
            if (ethConnection != null)
            {
                ethernetConnection = ethConnection;
            }
            this.vehicle = vehicle;
            // Two entities with the same logical address make Dictionary.Add throw here.
            CreateCarriersAndMap();
        }

        #endregion

        #region Public Methods

        public void Start()
        {
            foreach (var carrier in carriers)
            {
                carrier.Start();
            }
        }

        private void CreateCarriersAndMap()
        {
            foreach (var doipEntity in vehicle)
            {
                var carrier = new Iso13400TesterCarrier(doipEntity.Ip);
                carrier.Confirm += OnConfirm;
                carrier.Indication += OnIndication;
                carriers.Add(carrier);
                routingTable.Add(doipEntity.LogicalAddress, carrier);
            }
        }

        public IEnumerable<IPAddress> IpAddresses => carriers.Select(c => c.IpAddress);

        #endregion

        #region IIso13400NetworkLayer Implementation

        public event IndicationDelegate Indication;
        public event ConfirmDelegate Confirm;

        /// <summary>
        /// A known route drops any pending entry for that target, so its confirms pass straight
        /// through again.
        /// </summary>
        public void Request(ushort sa, ushort ta, DoIp_TaType taType, byte[] messageData, uint length)
        {
            if (taType == DoIp_TaType.Functional)
            {
                StartRequestToEachIpFunctional(sa, ta, taType, messageData, length);
                return;
            }
            Iso13400TesterCarrier iso;
            bool found;
            using (syncObject.EnterScope())
            {
                found = routingTable.TryGetValue(ta, out iso);
                if (found)
                {
                    multicastedAddresses.Remove(ta);
                }
            }
            if (!found)
            {
                StartRequestToEachIpPhysical(sa, ta, taType, messageData, length);
                return;
            }
            iso.Request(sa, ta, taType, messageData, length);
        }

        private void StartRequestToEachIpFunctional(ushort sa, ushort ta, DoIp_TaType taType, byte[] messageData, uint length)
        {
            foreach (var carrier in carriers)
            {
                carrier.Request(sa, ta, taType, messageData, length);
            }
        }
        
        /// <summary>
        /// Starts the failure list for this target from empty, so results from an earlier request
        /// for the same target are not counted.
        /// </summary>
        private void StartRequestToEachIpPhysical(ushort sa, ushort ta, DoIp_TaType taType, byte[] messageData, uint length)
        {
            using (syncObject.EnterScope())
            {
                if (multicastedAddresses.ContainsKey(ta))
                {
                    multicastedAddresses[ta] = new List<DoIp_Result>();
                }
                else
                {
                    multicastedAddresses.Add(ta, new List<DoIp_Result>());
                }
            }

            foreach (var carrier in carriers)
            {
                carrier.Request(sa, ta, taType, messageData, length);
            }
        }

        #endregion


        #region Connection Interface
        /// <summary>
        /// Checks every routing entry, so a carrier that serves several addresses is checked once
        /// for each; an empty table reports connected.
        /// </summary>
        public bool IsConnected { get { using (syncObject.EnterScope()) return routingTable.Values.All(v => v.IsConnected); } }

        /// <summary>
        /// Combines the status entries of every carrier that reports a DoipHardwareStatus; other
        /// kinds of status are skipped.
        /// </summary>
        public IHardwareStatus HardwareStatus
        {
            get
            {
                var list = new List<IDoipConnectionStatus>();
                foreach (var carrier in carriers)
                {
                    if (carrier.HardwareStatus is DoipHardwareStatus status1)
                    {
                        list.AddRange(status1);
                    }
                }

                return new DoipHardwareStatus(list);
            }
        }

        public bool Equals(ICarrier other)
        {
            return ReferenceEquals(this, other);
        }
        #endregion



        #region Private Methods


        private void OnIndication(object sender, ushort sa, ushort ta, DoIp_TaType taType, byte[] messageData, uint length,
            DoIp_Result result)
        {
            // The carrier an indication came from becomes the route for its source address; TryAdd
            // keeps the first mapping if the address is already known.
            AddLogicalAddresIfNew(sender, sa);
            Indication?.Invoke(sender, sa, ta, taType, messageData, length, result);
        }

        private void AddLogicalAddresIfNew(object sender, ushort sa)
        {
            if (sender is Iso13400TesterCarrier iso)
            {
                using (syncObject.EnterScope())
                {
                    routingTable.TryAdd(sa, iso);
                }
            }
        }

        /// <summary>
        /// For a physical request sent to every carrier, an OK confirm is forwarded at once.
        /// Failures are collected and forwarded only when the count equals the carrier count. With
        /// 3 carriers that all fail, the first two failures are held back and the third is
        /// forwarded as the entry is removed. An OK does not remove the entry.
        /// </summary>
        private void OnConfirm(object sender, ushort sa, ushort ta, DoIp_TaType taType, DoIp_Result result, Exception exception)
        {
            bool sendConfirm = false;
            using (syncObject.EnterScope())
            {
                if (taType != DoIp_TaType.Functional && multicastedAddresses.ContainsKey(ta))
                {
                    if (result == DoIp_Result.Ok) 
                    {
                        sendConfirm = true;
                    }
                    else
                    {
                        multicastedAddresses[ta].Add(result);

                        if (multicastedAddresses[ta].Count == carriers.Count)
                        {
                            multicastedAddresses.Remove(ta);
                            sendConfirm = true;
                        }
                    }
                }
                else
                {
                    sendConfirm = true;
                }
            }

            if (sendConfirm && Confirm != null)
            {
                Confirm(sender, sa, ta, taType, result, exception);
            }
        }
        #endregion

        public void Close()
        {
            KeyValuePair<ushort, Iso13400TesterCarrier>[] routes;
            // The table is copied under the lock and the carriers are closed outside it. A carrier
            // routed under several addresses gets Close more than once.
            using (syncObject.EnterScope()) routes = routingTable.ToArray();
            foreach (var r in routes)
            {
                r.Value.Close();
            }
            ethernetConnection?.Close();
        }

        Communication.Connection IParentConnection.Connection
        {
            get { return connection; }
            // Passes the parent connection on to each carrier.
            set
            {
                connection = value;
                foreach (var carrier in carriers)
                {
                    ((IParentConnection)carrier).Connection = value;

                }
            }
        }

        Connection connection;
        private readonly EthernetConnection ethernetConnection;
    }
    #endregion
}
