/*
 * Looks up the protocol layers attached to an IConnection: ISO 14229 and ISO 15031 application
 * layers, ICommunicationServices network layer, and CAN link control as parent and child. For
 * internal callers it also reaches the DoIP TCP layer and the APCI service. Each layer has a Get
 * and a CheckFor method, and each of these has an internal twin. Reverse lookups map an
 * application layer back to its connection. Time monitors can be fetched per connection or all
 * together.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.CommunicationBroking
{
    /// <summary>
    /// Handles the communication between the communication layers.
    /// Mostly used internally. Normal useage should stick to <see cref="ApciService"/>.
    /// </summary>
	public interface ICommunicationBroker : IDisposable
    {
        void AddMonitors<Handler>(IList<TimeMonitor> monitors, ICollection<Handler> handlers);

        IDiagnosticServices CheckForIso14229(IConnection connection);

        IEmissionsRelatedDiagnosticServices CheckForIso15031(IConnection connection);

        ICommunicationServices CheckForIso157652(IConnection connection);

        /// <summary>
        /// IsoCan and IsoCanChild lookups both return ILogicalLinkControlServices, so the method
        /// called, not the return type, decides which link layer is meant.
        /// </summary>
        ILogicalLinkControlServices CheckForIsoCan(IConnection connection);

        ILogicalLinkControlServices CheckForIsoCanChild(IConnection connection);

        IList<TimeMonitor> GetAllMonitors();

        /// <summary>
        /// The overloads differ only by application-layer interface, so the argument's static type
        /// selects the ISO 14229 or ISO 15031 lookup.
        /// </summary>
        IConnection GetConnection(IDiagnosticServices appLayer);

        IConnection GetConnection(IEmissionsRelatedDiagnosticServices appLayer);

        IList<IConnection> GetConnections();

        IDiagnosticServices GetIso14229(IConnection connection);

        IEmissionsRelatedDiagnosticServices GetIso15031(IConnection connection);

        ICommunicationServices GetIso157652(IConnection connection);

        ILogicalLinkControlServices GetIsoCan(IConnection connection);

        ILogicalLinkControlServices GetIsoCanChild(IConnection connection);

        /// <summary>
        /// Takes the ECU block limit as a ulong but returns an int length.
        /// </summary>
        int GetMaxPossibleMessageLength(IDiagnosticServices applicationLayer, ulong maxEcuBlockLength);

        /// <summary>
        /// Takes the concrete Connection type, unlike the other lookups, which accept IConnection.
        /// </summary>
        IList<TimeMonitor> GetMonitors(Connection connection);

        void SetTransferDataMaxMaxBlockSize(int transferDataMaxBlockSize);


        #region internal
        /// <summary>
        /// Internal interface members can only be reached from within the same assembly, so outside
        /// callers see just the public lookups above.
        /// </summary>
        internal bool IsOpen { get; }

        internal IApciService ApciService { get; set; }

        internal IApciService GetApciCommunication(IConnection connection);

        internal IIso13400Tcp GetIso13400Tcp(IConnection connection);

        /// <summary>
        /// Internal counterparts of the public Get methods, one for each layer type.
        /// </summary>
        internal IDiagnosticServices GetIso14229Internal(IConnection connection);
        internal IEmissionsRelatedDiagnosticServices GetIso15031Internal(IConnection connection);
        internal ICommunicationServices GetIso157652Internal(IConnection connection);
        internal ILogicalLinkControlServices GetIsoCanInternal(IConnection connection);
        internal ILogicalLinkControlServices GetIsoCanChildInternal(IConnection connection);

        /// <summary>
        /// Internal counterparts of the public CheckFor methods, one for each layer type.
        /// </summary>
        internal IDiagnosticServices CheckForIso14229Internal(IConnection connection);
        internal IEmissionsRelatedDiagnosticServices CheckForIso15031Internal(IConnection connection);
        internal ICommunicationServices CheckForIso157652Internal(IConnection connection);
        internal ILogicalLinkControlServices CheckForIsoCanInternal(IConnection connection);
        internal ILogicalLinkControlServices CheckForIsoCanChildInternal(IConnection connection);

        /// <summary>
        /// Takes a link-control handler object rather than a connection, and reports the result as
        /// a bool.
        /// </summary>
        internal bool FreeIsoCanInternal(ILogicalLinkControlServices dlHandler);

        /// <summary>
        /// Registers a given application layer for a connection. The network layer is optional and
        /// defaults to null.
        /// </summary>
        internal void AddMock(IDiagnosticServices appLayer, IConnection connection, ICommunicationServices nwLayer = null);
        /// <summary>
        /// The ISO 15031 overload takes no network-layer argument.
        /// </summary>
        internal void AddMock(IEmissionsRelatedDiagnosticServices appLayer, IConnection connection);

        #endregion
    }
}
