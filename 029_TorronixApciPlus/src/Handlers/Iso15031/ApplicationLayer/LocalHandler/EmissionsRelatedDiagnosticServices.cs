/*
 * Wraps five emissions diagnostic requests as small handler classes and exposes them, alongside
 * three more, through one public facade with eight properties. Each handler subclasses ServiceBase
 * and passes its coordinator and a pair of numeric codes to the base constructor. It adds two
 * Request overloads that fill the base's extra arguments with null, and it turns a positive reply
 * into that service's ConfirmParams. The facade gets a coordinator for the network layer once and
 * builds each handler the first time its property is read. It passes disposal and reservation
 * calls straight to that coordinator, which every handler it creates is built on.
 */
using System;
using System.Threading;
using Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15031.ApplicationLayer.LocalHandler
{
    /// <summary>
    /// Freeze frame handler: everything beyond the reply conversion comes from ServiceBase, whose
    /// generic argument is this class itself.
    /// </summary>
    internal class RequestPowertrainFreezeFrameData : ServiceBase<RequestPowertrainFreezeFrameData>,
        IRequestPowertrainFreezeFrameData
    {
        /// <summary>
        /// The codes 2 and 66 go to ServiceBase unchanged. The second is the first plus 64, the
        /// same spacing every handler here uses (6/70, 7/71, 10/74, 9/73), so a new handler
        /// following this pattern keeps that relation.
        /// </summary>
        public RequestPowertrainFreezeFrameData(ICoordinator coordinator) : base(coordinator, 2, 66)
        {
        }

        /// <summary>
        /// Shortcut for callers with no hook: forwards to the base three-argument Request with null
        /// for both the middle argument and the action.
        /// </summary>
        public void Request(Communication.Iso15031.ApplicationLayer.RequestPowertrainFreezeFrameData.RequestParams request)
        {
            Request(request, null, null);
        }

        /// <summary>
        /// Passes the caller's action through as the base's last argument, while the middle
        /// argument stays null as in the one-argument overload.
        /// </summary>
        public void Request(Communication.Iso15031.ApplicationLayer.RequestPowertrainFreezeFrameData.RequestParams request, Action beforeSendingRequest)
        {
            Request(request, null, beforeSendingRequest);
        }

        /// <summary>
        /// Builds the result from the address info, the raw reply bytes and the length alone. The
        /// length is narrowed from uint to int for the ConfirmParams constructor, so a reply length
        /// must fit in int.
        /// </summary>
        internal override Communication.ApplicationLayerBase.BaseConfirmParams HandlePositiveIndication(
            MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            return new Communication.Iso15031.ApplicationLayer.RequestPowertrainFreezeFrameData.ConfirmParams(ai, messageData, (int)length);
        }

    }

    internal class RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems : ServiceBase<RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems>,
        IRequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems
    {
        /// <summary>
        /// Codes 6 and 70 follow the same plus-64 pairing as the freeze frame handler.
        /// </summary>
        public RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems(ICoordinator coordinator) : base(coordinator, 6, 70)
        {
        }

        /// <summary>
        /// Same forwarding as the freeze frame overloads, with both extra arguments null.
        /// </summary>
        public void Request(Communication.Iso15031.ApplicationLayer.RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems.RequestParams request)
        {
            Request(request, null, null);
        }

        public void Request(Communication.Iso15031.ApplicationLayer.RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems.RequestParams request, Action beforeSendingRequest)
        {
            Request(request, null, beforeSendingRequest);
        }

        internal override Communication.ApplicationLayerBase.BaseConfirmParams HandlePositiveIndication(
            MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            // Same conversion as the freeze frame handler, producing this service's own
            // ConfirmParams type.
            return new Communication.Iso15031.ApplicationLayer.RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems.ConfirmParams(ai, messageData, (int)length);
        }

    }

    internal class RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle : ServiceBase<RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle>,
        IRequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle
    {
        /// <summary>
        /// Codes 7 and 71, again differing by 64.
        /// </summary>
        public RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle(ICoordinator coordinator) : base(coordinator, 7, 71)
        {
        }

        public void Request(Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle.RequestParams request)
        {
            Request(request, null, null);
        }

        public void Request(Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle.RequestParams request, Action beforeSendingRequest)
        {
            Request(request, null, beforeSendingRequest);
        }

        internal override Communication.ApplicationLayerBase.BaseConfirmParams HandlePositiveIndication(
            MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            // Only the ConfirmParams type differs from the other handlers' conversions.
            return new Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle.ConfirmParams(ai, messageData, (int)length);
        }

    }

    internal class RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus : ServiceBase<RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus>,
        IRequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus
    {
        /// <summary>
        /// Codes 10 and 74; note that the vehicle information handler below uses 9 and 73, so the
        /// codes are not in class order.
        /// </summary>
        public RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus(ICoordinator coordinator) : base(coordinator, 10, 74)
        {
        }

        public void Request(Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus.RequestParams request)
        {
            Request(request, null, null);
        }

        public void Request(Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus.RequestParams request, Action beforeSendingRequest)
        {
            Request(request, null, beforeSendingRequest);
        }

        internal override Communication.ApplicationLayerBase.BaseConfirmParams HandlePositiveIndication(
            MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            // Same uint-to-int length narrowing as the other handlers.
            return new Communication.Iso15031.ApplicationLayer.RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus.ConfirmParams(ai, messageData, (int)length);
        }

    }

    internal class RequestVehicleInformation : ServiceBase<RequestVehicleInformation>,
        IRequestVehicleInformation
    {
        /// <summary>
        /// Codes 9 and 73, passed to ServiceBase like the others.
        /// </summary>
        public RequestVehicleInformation(ICoordinator coordinator) : base(coordinator, 9, 73)
        {
        }

        public void Request(Communication.Iso15031.ApplicationLayer.RequestVehicleInformation.RequestParams request)
        {
            Request(request, null, null);
        }

        public void Request(Communication.Iso15031.ApplicationLayer.RequestVehicleInformation.RequestParams request, Action beforeSendingRequest)
        {
            Request(request, null, beforeSendingRequest);
        }

        internal override Communication.ApplicationLayerBase.BaseConfirmParams HandlePositiveIndication(
            MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            // Produces the vehicle information ConfirmParams from address info, bytes and length.
            return new Communication.Iso15031.ApplicationLayer.RequestVehicleInformation.ConfirmParams(ai, messageData, (int)length);
        }

    }

}

namespace Torronix.ApciPlus.Handlers.Iso15031.ApplicationLayer.LocalHandler
{
    /// <summary>
    /// Public entry point; outside code gets an instance through
    /// CreateEmissionsRelatedDiagnosticServices because the constructor is internal.
    /// </summary>
    public class EmissionsRelatedDiagnosticServices :
        IEmissionsRelatedDiagnosticServices, IIso15031, IDisposable, IReservable
    {
        /// <summary>
        /// The one coordinator given to every handler the properties create, and the target of
        /// Dispose, Reserve and UnReserve.
        /// </summary>
        private readonly TorronixCoordinator Coordinator;
        /// <summary>
        /// Each backing field stays null until its property is first read, and nothing here sets it
        /// back to null.
        /// </summary>
        private RequestCurrentPowertrainDiagnosticData requestCurrentPowertrainDiagnosticData;
        private RequestPowertrainFreezeFrameData requestPowertrainFreezeFrameData;
        private RequestEmissionRelatedDiagnosticTroubleCodes requestEmissionRelatedDiagnosticTroubleCodes;
        private ClearResetEmissionRelatedDiagnosticInformation clearResetEmissionRelatedDiagnosticInformation;
        private RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems requestOnBoardMonitoringTestResultsForSpecificMonitoredSystems;
        private RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle requestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle;
        private RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus requestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus;
        private RequestVehicleInformation requestVehicleInformation;

        /// <summary>
        /// The coordinator is fetched with TorronixCoordinator.GetInstace for this network layer,
        /// not constructed directly here.
        /// </summary>
        internal EmissionsRelatedDiagnosticServices(ICommunicationServices networkLayer)
        {
            Coordinator = TorronixCoordinator.GetInstace(networkLayer);
        }

        /// <summary>
        /// Creates emissions related diagnostic services.
        /// </summary>
        /// <param name="networkLayer">The network layer used for communication.</param>
        /// <returns>The created emissions related diagnostic services.</returns>
        public static EmissionsRelatedDiagnosticServices CreateEmissionsRelatedDiagnosticServices(
            ICommunicationServices networkLayer)
        {
            // Authorization runs before the constructor, so no coordinator is fetched unless
            // Authorize returns normally.
            ApiAuthorizer.Authorize(ClassAuthorization.DiagnosticServices);
            return new EmissionsRelatedDiagnosticServices(networkLayer);
        }
        #region Public methods and properties

        /// <summary>
        /// First read stores a new handler through the assignment inside ?? and returns it. Later
        /// reads find the field non-null and return that same instance, and the properties below
        /// work the same way.
        /// </summary>
        public IRequestCurrentPowertrainDiagnosticData RequestCurrentPowertrainDiagnosticData =>
            requestCurrentPowertrainDiagnosticData
                ?? (requestCurrentPowertrainDiagnosticData = new RequestCurrentPowertrainDiagnosticData(Coordinator));

        public IRequestPowertrainFreezeFrameData RequestPowertrainFreezeFrameData =>
            requestPowertrainFreezeFrameData
                ?? (requestPowertrainFreezeFrameData = new RequestPowertrainFreezeFrameData(Coordinator));

        public IRequestEmissionRelatedDiagnosticTroubleCodes RequestEmissionRelatedDiagnosticTroubleCodes =>
            requestEmissionRelatedDiagnosticTroubleCodes
                ?? (requestEmissionRelatedDiagnosticTroubleCodes = new RequestEmissionRelatedDiagnosticTroubleCodes(Coordinator));

        public IClearResetEmissionRelatedDiagnosticInformation ClearResetEmissionRelatedDiagnosticInformation =>
            clearResetEmissionRelatedDiagnosticInformation
                ?? (clearResetEmissionRelatedDiagnosticInformation = new ClearResetEmissionRelatedDiagnosticInformation(Coordinator));

        public IRequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems
            RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems =>
            requestOnBoardMonitoringTestResultsForSpecificMonitoredSystems
                ?? (requestOnBoardMonitoringTestResultsForSpecificMonitoredSystems = new RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems(Coordinator));

        public IRequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle
            RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle =>
            requestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle
                ?? (requestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle = new RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle(Coordinator));

        public IRequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus =>
                requestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus
                    ?? (requestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus = new RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus(Coordinator));

        public IRequestVehicleInformation RequestVehicleInformation =>
            requestVehicleInformation
                ?? (requestVehicleInformation = new RequestVehicleInformation(Coordinator));

        #endregion

        /// <summary>
        /// Disposes only the coordinator. The handler fields keep their references, so handlers
        /// obtained earlier still hold the disposed coordinator.
        /// </summary>
        public void Dispose()
        {
            Coordinator.Dispose();
        }

        /// <summary>
        /// Forwards the reservation of address ta of the given type with its priority and duration.
        /// The context comes back from the coordinator and must be kept for UnReserve, and the
        /// WaitHandle is returned as the coordinator gives it.
        /// </summary>
        public WaitHandle Reserve(TAType taType, ushort ta, int priority, uint durationMs, out int context)
        {
            return Coordinator.Reserve(taType, ta, priority, durationMs, out context);
        }

        /// <summary>
        /// Pass the taType and ta used in the matching Reserve call together with the context it
        /// returned.
        /// </summary>
        public void UnReserve(TAType taType, ushort ta, int context)
        {
            Coordinator.UnReserve(taType, ta, context);
        }
    }
}
