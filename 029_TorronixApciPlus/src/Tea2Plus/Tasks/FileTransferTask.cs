/*
 * Copies a set of tester files to one node's file system as a single ordered task set. The
 * sequence enters the extended diagnostic session, runs one shielded single-file task per file,
 * returns to the default session, and finally closes any DoIP connection. When the control asks
 * for DoIP, a prefix first rejects a node whose session is already active. It then opens a TCP
 * connection, either to a configured address or to the entity found by an entity request, and
 * points the shared app-layer provider at that connection. GetResult turns the final states into
 * per-file results, or rethrows the first failure.
 */
using System.Linq;
using System.Net;
using Torronix.ApciPlus.Architecture.Commands.FileTransfer;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.CommunicationBroking;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.DoIP.Tasks;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Every step is queued in the constructor, in the order the Add calls are made.
    /// </summary>
    internal class FileTransferTask : SequentialTaskSet
    {
        private readonly Tea2PlusNode node;
        private readonly bool abortOnFileError;
        private readonly IFileTransferControl control;
        private readonly IFileTransferSpecification specification;
        /// <summary>
        /// Only the non-DoIP path uses this, handing it to CoordinatedSessionControlTask for both
        /// session changes.
        /// </summary>
        private readonly object reserver;
        /// <summary>
        /// All session and file tasks receive this same provider object, so the DoIP steps that
        /// change it later are visible through it.
        /// </summary>
        private FileTransferAppLayerProvider provider;
        /// <summary>
        /// Set only on the entity-request path; it stays null when a fixed DoIP address is
        /// configured, which is why EvaluateEnterExtendedSession falls back to an empty list.
        /// </summary>
        private DoipEntityResult doipEntityResult;

        /// <summary>
        /// Sum of the file sizes read from disk at construction; it is zero when Files is empty.
        /// </summary>
        public ulong BytesToTransfer { get; }

        public FileTransferTask(
            IDiagnosticServices appLayer,
            ushort sa,
            Tea2PlusNode node,
            bool abortOnFileError,
            IFileTransferControl control,
            IFileTransferSpecification specification,
            object reserver,
            int priority) : base(priority)
        {
            this.node = node;
            this.abortOnFileError = abortOnFileError;
            this.control = control;
            this.specification = specification;
            this.reserver = reserver;

            // The provider must exist before AddInitiation and the session and file tasks, which
            // all read it or receive it.
            InitiateApplicationLayerProvider(appLayer, sa);

            AddInitiation();

            AddGotoExtendedSessionTask();
            foreach (var entity in specification.Files)
            {
                // FileInfo.Length throws FileNotFoundException for a missing file, so a missing
                // file fails construction rather than execution.
                var size = (ulong)new System.IO.FileInfo(entity.TesterFilePath).Length;
                BytesToTransfer += size;
                // The shield's callback decides how a failed file is reported; with
                // abortOnFileError false it returns true, so the failure counts as completed.
                var singleFileTransferTask = new Shield<SingleFileTransferTask>(new SingleFileTransferTask(provider, node, entity, size, priority), ReportFailedAsCompleted);
                Add(singleFileTransferTask);
            }
            AddGotoDefaultSessionTask();

            // Last step of the sequence, which closes the DoIP connection.
            Add(new Cliff(this, CleanUp));
        }

        private static readonly BothLogs Log = new(new DoubleLog(typeof(FileTransferTask)));

        /// <summary>
        /// Adds nothing unless DoIP is requested.
        /// </summary>
        private void AddInitiation()
        {
            if (!IsUsingDoip)
            {
                return;
            }

            // Runs before any connection is made, so a node already in an active session fails the
            // task early.
            var cliff = new Cliff(this, EnsureDefaultSession);
            Add(cliff);

            var doipAdapter = DoipAdapter;
            // Without a configured IP, an entity request finds the address and the bridge connects
            // to it; with one, the connection goes straight to that address.
            if (control.TcpIpForDoip == null)
            {
                var doipEntityRequestTask = new DoipEntityRequestTask(doipAdapter, null, new DoipEntityRequestProperties(EntityRequestProperty.None), Priority, null);
                Add(doipEntityRequestTask);

                var waitForTcpTask = new WaitForTcpTask(Priority);
                // The bridge runs EvaluateDoip between the request and the wait, so the chosen
                // entity's address reaches the wait task.
                Add(new Bridge<DoipEntityRequestTask, WaitForTcpTask>(doipEntityRequestTask, waitForTcpTask, EvaluateDoip));
                Add(waitForTcpTask);
            }
            else
            {
                var waitForTcpTask = new WaitForTcpTask(Priority);
                Add(new Cliff<WaitForTcpTask>(waitForTcpTask, CreateTcpConnection));
                Add(waitForTcpTask);
            }

            // Runs after the wait. If no connection was made, the provider keeps its original app
            // layer.
            Add(new Cliff(this, SwitchToDoipIfExists));
        }

        private void EnsureDefaultSession()
        {
            // Either lookup may yield null, and then the check passes; only an existing, active
            // session throws.
            var session = Tea2PlusContext.SessionManager.SessionCoordinators[provider.OriginalConnection]?.NodeSessions[node.Id];
            if (session != null && session.IsActive)
            {
                throw new SessionActiveException(session);
            }
        }

        private bool IsUsingDoip
        {
            get
            {
                return control != null && control.UseDoip;
            }
        }

        private void CreateTcpConnection(WaitForTcpTask waitTask)
        {
            CreateTcpConnection(waitTask, control.TcpIpForDoip);
        }

        private void SwitchToDoipIfExists()
        {
            if (provider.DoipAppLayer != null)
            {
                provider.ApplicationLayer = provider.DoipAppLayer;
            }
        }

        private void EvaluateDoip(DoipEntityRequestTask doipEntityRequestTask, WaitForTcpTask waitTask)
        {
            doipEntityResult = doipEntityRequestTask.GetResult();
            // Prefers the entity whose logical address equals the node's physical address;
            // otherwise it takes the only responder. For example, with answers 0x10 and 0x20 and
            // node 0x20, it picks 0x20; with those two answers and node 0x30, SingleOrDefault
            // throws because more than one element remains.
            var entity = doipEntityResult.SingleOrDefault(r => r.LogicalAddress == node.Id.PhysicalAddress) ?? doipEntityResult.SingleOrDefault();
            if (entity == null)
            {
                // Fails the task with the addresses that did answer; no connection is created.
                Set(Log.Error(new NodeNotFoundOnDoipException(node.Id.PhysicalAddress, doipEntityResult.Select(r => r.LogicalAddress), null)));
                return;
            }

            CreateTcpConnection(waitTask, entity.Ip);
        }

        private void CreateTcpConnection(WaitForTcpTask waitTask, IPAddress ipAddress)
        {
            var api = provider.DoipAdapter;
            // Starts from a clone of the adapter's default ISO 13400 settings, combined with a
            // direct-communication setting for the chosen address.
            var adapterSettings = api.GetDefaultAdapterSettings(Iso13400NetworkLayer.Protocol).Clone() as IAdapterSettings;
            var settings = new DoipDirectCommunicationSetting(ipAddress, true);
            var connectionSettings = new ConnectionSettings(adapterSettings, settings);

            var connection = api.Connect(connectionSettings);
            // Reserves the new connection's session coordinator for this task object.
            Tea2PlusContext.SessionManager.SessionCoordinators[connection].Reserve(this);
            var broker = Tea2PlusContext.CommunicationBroker;
            // Stores the DoIP app layer for the later switch and the connection for CloseDoip,
            // then hands the connection to the wait task.
            provider.DoipAppLayer = broker.GetIso14229Internal(connection);
            provider.DoipConnection = connection;
            waitTask.SetConnection(connection);
        }

        public IDoipAdapter DoipAdapter
        {
            get
            {
                return provider.DoipAdapter;
            }
        }

        private bool ReportFailedAsCompleted(SingleFileTransferTask task)
        {
            return !abortOnFileError;
        }

        private void InitiateApplicationLayerProvider(IDiagnosticServices appLayer, ushort sa)
        {
            provider = new FileTransferAppLayerProvider(appLayer, sa);
        }

        /// <summary>
        /// Holds the app layer that the tasks use plus the one it started with; TesterAddress
        /// follows whichever layer is current.
        /// </summary>
        internal class FileTransferAppLayerProvider : IApplicationLayerProvider
        {
            private IDiagnosticServices applicationLayer;
            private IDiagnosticServices originalApplicationLayer;

            public FileTransferAppLayerProvider(IDiagnosticServices applicationLayer, ushort sa)
            {
                this.applicationLayer = applicationLayer;
                this.originalApplicationLayer = applicationLayer;
                TesterAddress = sa;
            }

            public IDiagnosticServices ApplicationLayer
            {
                get
                {
                    return this.applicationLayer;
                }
                set
                {
                    this.applicationLayer = value;
                    // Replacing the layer recomputes TesterAddress from its connection, so after
                    // the DoIP switch the source address no longer comes from the sa given at
                    // construction.
                    var connection = Tea2PlusContext.CommunicationBroker.GetConnection(this.applicationLayer);
                    TesterAddress = ConnectionToAddress<TesterAddress>.Instance.Get(connection);
                }
            }

            public ushort TesterAddress { get; private set; }

            public IDoipAdapter DoipAdapter
            {
                get
                {
                    // Always derived from the original connection's adapter, and throws when that
                    // adapter is not DoIP-capable.
                    return OriginalConnection.Adapter as IDoipAdapter ?? throw Log.Error(new DoipNotSupportedByAdapterException(OriginalConnection.Adapter));
                }
            }

            public IConnection OriginalConnection
            {
                get
                {
                    // Looked up from the broker on each access, not cached.
                    return Tea2PlusContext.CommunicationBroker.GetConnection(originalApplicationLayer);
                }
            }

            public IDiagnosticServices DoipAppLayer { get; set; }

            public IConnection DoipConnection { get; set; }
        }

        /// <summary>
        /// Returns null while the task is still running.
        /// </summary>
        public FileTransferResults GetResult()
        {
            if (!IsDone())
            {
                return null;
            }

            if (State == TaskState.Failed)
            {
                var firstFailed = GetFirstFailedTask();
                // When the first failed task has no exception of its own but is a task set, the
                // first exception inside it is used.
                var failException = firstFailed?.Exception ?? ((firstFailed as TaskSet)?.GetFirstException());
                if (failException != null)
                {
                    throw failException;
                }
                throw new System.Exception("Unexpected failure.");
            }

            // Reached only when the whole set did not fail. Files whose failure was shielded as
            // completed still carry their first exception; for example, with three files where the
            // second failed, the results are null, exception, null.
            var results = new System.Collections.Generic.List<IFileTransferEntityResult>();
            foreach (var entity in specification.Files)
            {
                System.Exception exception = null;
                var task = GetSingleFileTask(entity);
                if (task.State == TaskState.Failed)
                {
                    exception = task.GetFirstException();
                }
                results.Add(new FileTransferEntityResult(entity, exception));
            }

            return new FileTransferResults(results);
        }

        private ITask GetFirstFailedTask()
        {
            if (Exception != null)
            {
                return this;
            }

            var firstFailed = Tasks.FirstOrDefault(s => s.State == TaskState.Failed);
            // Unwraps a failed file shield so the caller reads the file task's own exception.
            return firstFailed is Shield<SingleFileTransferTask> shield ? shield.Shielded : firstFailed;
        }

        private SingleFileTransferTask GetSingleFileTask(IFileTransferEntity entity)
        {
            // Matches entities by reference; the same entity object listed twice in Files makes
            // Single throw.
            return TasksOfType<Shield<SingleFileTransferTask>>().Single(s => s.Shielded.Entity == entity).Shielded;
        }

        private void EvaluateEnterExtendedSession(Shield<DiagnosticSessionControlTask> shield)
        {
            var task = shield.Shielded;
            if (task.State == TaskState.Failed)
            {
                // An UnknownTa DoIP reply means the entity does not know the node's address. The
                // connection is closed and the task fails with NodeNotFoundOnDoipException.
                var doipException = NodeProgrammingTask.FindDoipNegativeConfirmException(task.Exception);
                if (doipException?.Result == DoIp_Result.UnknownTa)
                {
                    CleanUp();
                    var exception = Log.Error(new NodeNotFoundOnDoipException(node.Id.PhysicalAddress, doipEntityResult?.Select(r => r.LogicalAddress) ?? new System.Collections.Generic.List<ushort>(), task.Exception));
                    Set(exception);
                }
            }

            // Called whether the session request succeeded or failed, after the check above.
            shield.Unshield();
        }

        private void AddGotoExtendedSessionTask()
        {
            if (IsUsingDoip)
            {
                var task = new DiagnosticSessionControlTask(provider, Ta, TAType.Physical, false, SessionType.ExtendedDiagnosticSession, Priority);
                Add(new Shield<DiagnosticSessionControlTask>(task));
                // The cliff receives a shield around the same session task and inspects its
                // outcome through EvaluateEnterExtendedSession.
                var cliff = new Cliff<Shield<DiagnosticSessionControlTask>>(new Shield<DiagnosticSessionControlTask>(task), EvaluateEnterExtendedSession);
                Add(cliff);
            }
            else
            {
                // The non-DoIP path changes session through the session coordinator, passing the
                // reserver.
                var task = new CoordinatedSessionControlTask(provider, Ta, TAType.Physical, false, SessionType.ExtendedDiagnosticSession, Priority, reserver, true);
                Add(task);
            }
        }

        private void AddGotoDefaultSessionTask()
        {
            if (IsUsingDoip)
            {
                Add(new DiagnosticSessionControlTask(provider, Ta, TAType.Physical, false, SessionType.DefaultSession, Priority));
            }
            else
            {
                Add(new CoordinatedSessionControlTask(provider, Ta, TAType.Physical, false, SessionType.DefaultSession, Priority, reserver, true));
            }
        }

        private ushort Ta
        {
            get
            {
                return node.Id.PhysicalAddress;
            }
        }

        public override Progress GetProgress()
        {
            ulong transfered = 0;
            // Sums the bytes each file task's block transfer reports so far.
            foreach (var file in TransferTasks)
            {
                transfered += file.Transfered;
            }
            // Progress is in hundredths of a percent: 10000 * transferred / total, for example 512
            // of 2048 bytes gives 2500. With no files, or only empty ones, the total is zero and
            // progress is reported as zero until done and as complete after; the multiplication
            // can also overflow on totals above about 1.8e15 bytes.
            return new Progress(BytesToTransfer == 0 ? (IsDone() ? 10000 : 0) : (int)(10000 * transfered / BytesToTransfer), true, null);
        }

        private System.Collections.Generic.IEnumerable<SingleFileTransferTask> TransferTasks
        {
            get
            {
                // Only file shields count; session and DoIP steps are ignored.
                return Tasks.OfType<Shield<SingleFileTransferTask>>().Select(s => s.Shielded);
            }
        }

        private void CleanUp()
        {
            CloseDoip();
        }

        /// <summary>
        /// Also closes the connection when the sequence never reached its final cleanup step.
        /// </summary>
        public override void Dispose()
        {
            CloseDoip();
            base.Dispose();
        }

        private void CloseDoip()
        {
            // The null check and reset let CleanUp, EvaluateEnterExtendedSession and Dispose each
            // call this without closing twice.
            if (provider.DoipConnection != null)
            {
                provider.DoipConnection.Close();
                provider.DoipConnection = null;
            }
        }
    }
}
