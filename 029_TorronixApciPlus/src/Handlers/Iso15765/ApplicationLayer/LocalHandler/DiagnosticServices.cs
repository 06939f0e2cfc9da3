/*
 * Exposes one session's ISO 14229 services and its ISO 15765 settings through a single object
 * bound to a coordinator obtained for the given network layer. Each service object is built the
 * first time its property is read, is handed that same coordinator, and is reused for every later
 * read; generic services are instead cached per request/response identifier pair. Timing, session
 * handler shutdown, tester-present and flow-control switches, reservations, statistics and
 * disposal are passed straight to the coordinator, so this class keeps no protocol state beyond
 * the cached service objects. Because the constructor is internal, callers outside the assembly
 * get instances from CreateDiagnosticServices, which checks authorization before construction.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.InputOutputControlByIdentifier;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    public class DiagnosticServices : IDiagnosticServices, IReservable, IIso15765Statisticable, ITesterPresentDelayMonitoring, IConcludable
    {
        private static readonly PrivateLog log = new PrivateLog(typeof(DiagnosticServices));
        /// <summary>
        /// Every service created below and every delegating member uses this one coordinator; it is
        /// set in the constructor and not reassigned in this class.
        /// </summary>
        private TorronixCoordinator Coordinator;

        /// <summary>
        /// Backing fields for the lazily created services: each stays null until its property is
        /// first read, then holds that object for the life of this instance.
        /// </summary>
        private ReadDataByIdentifier readDataByIdentifier;
        private DiagnosticSessionControl diagnosticSessionControl;
        private RequestDownload requestDownload;
        private RequestFileTransfer requestFileTransfer;
        private TransferData transferData;
        private RequestTransferExit requestTransferExit;
        private ReadDTCInformation readDTCInformation;
        private ECUReset ecuReset;
        private ClearDiagnosticInformation clearDiagnosticInformation;
        private LinkControl linkControl;
        private SecurityAccess securityAccess;
        private RoutineControl routineControl;
        private WriteDataByIdentifier writeDataByIdentifier;
        private WriteMemoryByAddress writeMemoryByAddress;
        private ReadMemoryByAddress readMemoryByAddress;
        private TesterPresent testerPresent;
        private ControlDTCSetting controlDTCSetting;
        private ReadDataByPeriodicIdentifier readDataByPeriodicIdentifier;
        private CommunicationControl communicationControl;
        private DynamicallyDefineDataIdentifier dynamicallyDefineDataIdentifier;
        private InputOutputControlByIdentifier inputOutputControlByIdentifier;

        /// <summary>
        /// Keyed by the (request SI, response SI) pair, so asking twice for the same pair returns
        /// the same object rather than a second service bound to the coordinator.
        /// </summary>
        private Dictionary<ServiceIdentifierPair, GenericService> GenericServices = new Dictionary<ServiceIdentifierPair, GenericService>();
        /// <summary>
        /// Guards creation of every cached service and the generic-service dictionary; EnterScope
        /// takes the lock and the using block releases it when the getter returns, so two threads
        /// reading a property for the first time still share one instance.
        /// </summary>
        private readonly Lock serviceConstruction = new Lock();

        /// <summary>
        /// Indexer to access a service based upon Service Identifier
        /// </summary>
        /// <param name="si">Service Identifier</param>
        public IServiceBase this[ServiceIdentifier si] =>
            ServiceIndexer.Get(this, si);

        /// <summary>
        /// Returns exception related to Tester Present not being sent
        /// </summary>
        public Exception GetTesterPresentDelayException(AI ai, Exception innerException) =>
            Coordinator.sessionHandling
                .GetActiveTesterPresentDelayException(ai, innerException);

        internal DiagnosticServices(ICommunicationServices networkLayer)
        {
            // The coordinator is obtained with this object passed along, before any service
            // exists; every service created below takes it as its only constructor argument.
            Coordinator = TorronixCoordinator.GetInstace(networkLayer, this);
        }

        /// <summary>
        /// Service factory to create a DiagnosticServices instance
        /// </summary>
        public static DiagnosticServices CreateDiagnosticServices(ICommunicationServices networkLayer)
        {
            // Authorization is checked before the instance and its coordinator are created.
            ApiAuthorizer.Authorize(ClassAuthorization.DiagnosticServices);
            return new DiagnosticServices(networkLayer);
        }

        #region IDiagnosticServices

        #region ISO14229 Services

        public IDiagnosticSessionControl DiagnosticSessionControl
        {
            get
            {
                // The null-coalescing assignment inside the lock creates the service only on the
                // first read and returns the stored object afterwards; every service property
                // below repeats this pattern with its own field.
                using (serviceConstruction.EnterScope())
                    return diagnosticSessionControl ?? (diagnosticSessionControl = new DiagnosticSessionControl(Coordinator));
            }
        }

        public IEcuReset EcuReset
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return ecuReset ?? (ecuReset = new ECUReset(Coordinator));
            }
        }

        /// <summary>
        /// Returns the cached generic service for the pair or creates and stores one, and
        /// isExisting tells the caller which happened. Example: a first call with (0x10, 0x20)
        /// creates the service and sets isExisting to false; a second call with the same pair
        /// returns that object with isExisting true, while (0x10, 0x21) gets a separate entry.
        /// </summary>
        public IGenericService CreateGenericService(byte ServiceIdentifier, byte responseServiceIdentifier, out bool isExisting)
        {
            using (serviceConstruction.EnterScope())
            {
                ServiceIdentifierPair serviceIdentifierPair = new ServiceIdentifierPair(ServiceIdentifier, responseServiceIdentifier);
                // TryGetValue sets the out flag and yields the stored service; when the pair is
                // absent, genericService is null and is replaced just below.
                isExisting = GenericServices.TryGetValue(serviceIdentifierPair, out GenericService genericService);
                if (!isExisting)
                {
                    genericService = new GenericService(ServiceIdentifier, responseServiceIdentifier, Coordinator);
                    // The insert happens while the lock is still held, so a concurrent call for
                    // the same pair cannot add a duplicate key.
                    GenericServices.Add(serviceIdentifierPair, genericService);
                }
                return genericService;
            }
        }

        public IReadDataByIdentifier ReadDataByIdentifier
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return readDataByIdentifier ?? (readDataByIdentifier = new ReadDataByIdentifier(Coordinator));
            }
        }

        public IRequestDownload RequestDownload
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return requestDownload ?? (requestDownload = new RequestDownload(Coordinator));
            }
        }

        public IRequestFileTransfer RequestFileTransfer
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return requestFileTransfer ?? (requestFileTransfer = new RequestFileTransfer(Coordinator));
            }
        }

        public ITransferData TransferData
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return transferData ?? (transferData = new TransferData(Coordinator));
            }
        }

        public IRequestTransferExit RequestTransferExit
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return requestTransferExit ?? (requestTransferExit = new RequestTransferExit(Coordinator));
            }
        }

        public IReadDTCInformation ReadDTCInformation
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return readDTCInformation ?? (readDTCInformation = new ReadDTCInformation(Coordinator));
            }
        }

        public IClearDiagnosticInformation ClearDiagnosticInformation
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return clearDiagnosticInformation ?? (clearDiagnosticInformation = new ClearDiagnosticInformation(Coordinator));
            }
        }

        public ILinkControl LinkControl
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return linkControl ?? (linkControl = new LinkControl(Coordinator));
            }
        }

        public ISecurityAccess SecurityAccess
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return securityAccess ?? (securityAccess = new SecurityAccess(Coordinator));
            }
        }

        public IRoutineControl RoutineControl
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return routineControl ?? (routineControl = new RoutineControl(Coordinator));
            }
        }

        public ITesterPresent TesterPresent
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return testerPresent ?? (testerPresent = new TesterPresent(Coordinator));
            }
        }

        public IReadMemoryByAddress ReadMemoryByAddress
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return readMemoryByAddress ?? (readMemoryByAddress = new ReadMemoryByAddress(Coordinator));
            }
        }

        public IWriteMemoryByAddress WriteMemoryByAddress
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return writeMemoryByAddress ?? (writeMemoryByAddress = new WriteMemoryByAddress(Coordinator));
            }
        }

        public IWriteDataByIdentifier WriteDataByIdentifier
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return writeDataByIdentifier ?? (writeDataByIdentifier = new WriteDataByIdentifier(Coordinator));
            }
        }

        public IControlDTCSetting ControlDTCSetting
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return controlDTCSetting ?? (controlDTCSetting = new ControlDTCSetting(Coordinator));
            }
        }

        public ICommunicationControl CommunicationControl
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return communicationControl ?? (communicationControl = new CommunicationControl(Coordinator));
            }
        }

        public IReadDataByPeriodicIdentifier ReadDataByPeriodicIdentifier
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return readDataByPeriodicIdentifier ?? (readDataByPeriodicIdentifier = new ReadDataByPeriodicIdentifier(Coordinator));
            }
        }

        public IDynamicallyDefineDataIdentifier DynamicallyDefineDataIdentifier
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return dynamicallyDefineDataIdentifier ?? (dynamicallyDefineDataIdentifier = new DynamicallyDefineDataIdentifier(Coordinator));
            }
        }

        public IInputOutputControlByIdentifier InputOutputControlByIdentifier
        {
            get
            {
                using (serviceConstruction.EnterScope())
                    return inputOutputControlByIdentifier ?? (inputOutputControlByIdentifier = new InputOutputControlByIdentifier(Coordinator));
            }
        }

        #endregion
        /// <summary>
        /// Swaps the coordinator's default timing and returns the previous value, so a caller can
        /// restore it later by passing that value back.
        /// </summary>
        public TimingParameters SetTiming(TimingParameters param)
        {
            TimingParameters retval = Coordinator.DefaultTiming;
            Coordinator.DefaultTiming = param;
            return retval;
        }

        public TimingParameters GetTiming()
        {
            return Coordinator.DefaultTiming;
        }

        /// <summary>
        /// Delegates to the coordinator; StopPhysicalSession and StopFunctionalSession below narrow
        /// this to one physical target or to the functional handler.
        /// </summary>
        public void StopAllSessionHandlers()
        {
            Coordinator.CloseAllSessionHandlers();
        }

        internal void StopPhysicalSession(SessionTarget target)
        {
            Coordinator.ClosePhysicalSessionHandler(target);
        }

        internal void StopFunctionalSession()
        {
            Coordinator.CloseFunctionalSessionHandler();
        }

        /// <summary>
        /// Reads and writes the coordinator's AutomaticallyHandleTesterPresent flag; the public
        /// name differs from the coordinator member it sets.
        /// </summary>
        public bool AutomaticSessionHandling
        {
            get { return Coordinator.AutomaticallyHandleTesterPresent; }
            set { Coordinator.AutomaticallyHandleTesterPresent = value; }
        }

        /// <summary>
        /// This and the two settings below are plain pass-throughs with no range check here, so a
        /// SimultaneousPhysicalRequestsMax of 0 or any pause value reaches the coordinator
        /// unchanged.
        /// </summary>
        public bool AutomaticFlowControl
        {
            get { return Coordinator.AutomaticFlowControl; }
            set { Coordinator.AutomaticFlowControl = value; }
        }

        public ushort SimultaneousPhysicalRequestsMax
        {
            get { return Coordinator.SimultaneousPhysicalRequestsMax; }
            set { Coordinator.SimultaneousPhysicalRequestsMax = value; }
        }

        public uint LinkControlTransmissionPauseMs
        {
            get { return Coordinator.LinkControlTransmissionPauseMs; }
            set { Coordinator.LinkControlTransmissionPauseMs = value; }
        }

        /// <summary>
        /// Reserves physical/funciotnal bus
        /// </summary>
        /// <param name="taType">Tester Addressing type</param>
        /// <param name="ta">Target address</param>
        /// <param name="priority">Priority for reservation</param>
        /// <param name="durationMs">Duration of reservation</param>
        /// <param name="context">Reservation context</param>
        public WaitHandle Reserve(TAType taType, ushort ta, int priority, uint durationMs, out int context)
        {
            // The coordinator fills context and supplies the returned WaitHandle; the caller hands
            // that context back to UnReserve together with the same taType and ta.
            return Coordinator.Reserve(taType, ta, priority, durationMs, out context);
        }

        public void UnReserve(TAType taType, ushort ta, int context)
        {
            Coordinator.UnReserve(taType, ta, context);
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            // Only the coordinator is disposed; the cached service objects are not disposed here
            // and remain referenced by this instance.
            Coordinator.Dispose();
        }
        #endregion

        #region Implementation of IIso15765Statisticable

        /// <summary>
        /// Collection of statistics
        /// </summary>
        public IIso15765Statistics Statistics => Coordinator.Statistics;

        /// <summary>
        /// Clears out internal data of applicable handlers
        /// </summary>
        void IConcludable.ConcludeFunctionalRequestHandler()
        {
            // Explicit interface implementation, so it is reachable only through an IConcludable
            // reference; it forwards to the coordinator.
            Coordinator.ConcludeFunctionalRequestHandler();
        }

        #endregion
    }
}
