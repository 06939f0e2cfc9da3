/*
 * Runs a software download that programs software packages and bootloaders into nodes, exposed as
 * a command object. The public properties are thin forwards to a private Executable that holds all
 * settings. ExecuteAsync first validates the settings synchronously and writes them to the API
 * log. It then wraps the caller's progress in an adapter that accumulates per-phase reports, and
 * hands the Executable to an Executor. On a thread-pool task, the Executable reserves the
 * connection or connections, builds a ServerProgrammingTask from a snapshot of its settings,
 * drives the task, logs statistics and the outcome, and releases the reservations. The nested
 * classes carry per-step options, and the Programming settings of an AdvancedSequenceControl
 * switch the programming step to DoIP and add a second connection to reserve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Tea2Plus.Contracts.Services.Commands;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    ///     Programs a set of software packages into a set of nodes.
    /// </summary>
    public class Tea2PlusSoftwareDownload : IFingerprintable, IMonitorable
    {
		/// <summary>
		/// The authorization key required to run a software download.
		/// </summary>
		internal const ulong RequiredKey =      23894752384UL;

		/// <summary>
		/// An Executable is a request that can be executed adjacent to a protocol client (ConnectionApi), 
		/// and which returns a progress and result.
		/// </summary>
		private readonly Executable executable;

        /// <summary>
        ///     Programs a set of software packages into a set of nodes.
        /// </summary>
        public Tea2PlusSoftwareDownload()
        {
            using (log.privateLog.Constructor())
            {
                // The command instance itself becomes the Executable's request object, which is
                // the key it passes to every Reserve and Unreserve call on the session
                // coordinators.
                this.executable = new Executable(this);
                // The Executor wraps the Executable; ExecuteAsync runs through it and Monitor
                // reads its TimeMonitor.
                this.executor = new Executor<ISoftwareDownloadResults, IList<ISoftwareDownloadNodeProgress>>(this.executable);
            }
        }

        /// <summary>
        ///     Programs a set of software packages into a set of nodes.
        /// </summary>
        public Tea2PlusSoftwareDownload(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                this.executable = new Executable(this);
                this.executor = new Executor<ISoftwareDownloadResults, IList<ISoftwareDownloadNodeProgress>>(this.executable);
                // Going through the Connection property setter means a null connection is rejected
                // here with ArgumentNullException rather than later at validation.
                this.Connection = connection;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Standard dispose pattern; the only resource released is the specification, and
            // Dispose(true) handles it.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Dispose any resources owned by objects of this type.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the specification is disposed; the connection is neither closed nor disposed by
            // this class.
            if (disposing)
                this.Specification?.Dispose();
        }

        /// <inheritdoc />
        IFingerprint IFingerprintable.Fingerprint
        {
            get => Fingerprint;
            // Only the concrete Fingerprint type is accepted through the interface; another
            // IFingerprint implementation, or null, makes the 'as' cast yield null and throws,
            // unlike the public setter, which accepts null.
            set => Fingerprint = value as Fingerprint ?? throw log.Fatal(new ArgumentException("Tea2Plus.Fingerprint expected."));
        }

        /// <summary>
        ///     Sets the Fingerprint, typically the testerId and datetime of a previous session.
        /// </summary>
        public Fingerprint Fingerprint
        {
            // Stored on the Executable and copied into the download request each time a download
            // starts, so changing it during a run has no effect on that run.
            get => this.executable.Fingerprint;
            set => this.executable.Fingerprint = value;
        }

        /// <summary>
        ///     Gets or sets what to program.
        /// </summary>
        public IDownloadSpecification Specification
        {
            get => this.executable.Specification;
            set
            {
                // The setter rejects null, but the getter still returns null until a value is
                // first set, which is why ValidateCommand checks it again.
                if (value == null) throw log.Fatal(new ArgumentNullException(nameof(Specification)));
                this.executable.Specification = value;
            }
        }

        /// <summary>
        ///     Gets or sets connection reserved for programming.
        /// </summary>
        public IConnection Connection
        {
            get => this.executable.Connection;
            set
            {
                if (value == null) throw log.Fatal(new ArgumentNullException(nameof(Connection)));
                this.executable.Connection = value;
            }
        }

		/// <summary>
		/// The priority in case the connection is shared with SysDia.
		/// </summary>
		public int Priority
		{
			// Copied into the request together with the other settings when the download starts.
			get => this.executable.Priority;
			set => this.executable.Priority = value;
		}

		/// <summary>
		/// Gets or sets the overall sequence control, a GUI can choose to use it or the Advanced sequence control.
		/// </summary>
		public ISequenceControl SequenceControl
		{
			get => this.executable.SequenceControl;
			set
			{
				// The Executable starts with a plain SequenceControl, so this is never null unless
				// replaced, and the setter refuses null; an AdvancedSequenceControl here can also
				// add a second connection to reserve.
				if (value == null) throw log.Fatal(new ArgumentNullException(nameof(SequenceControl)));
				this.executable.SequenceControl = value;
			}
		}

		/// <summary>
		/// Gets or sets the overall sequence control for bootloader(s), a GUI can choose to use it or the Advanced sequence control.
		/// </summary>
		public ISequenceControl BootloaderSequenceControl
		{
			get => this.executable.BootloaderSequenceControl;
			set
			{
				// Used for the bootloader phase; like SequenceControl, it may be an
				// AdvancedSequenceControl whose programming connection is reserved alongside the
				// main one.
				if (value == null) throw log.Fatal(new ArgumentNullException(nameof(BootloaderSequenceControl)));
				this.executable.BootloaderSequenceControl = value;
			}
		}

		/// <summary>
		///     Gets or sets whether the whole download will abort in case of node error.
		/// </summary>
		public bool AbortOnNodeError
        {
	        get => this.executable.AbortOnNodeError;
			set => this.executable.AbortOnNodeError = value;
        }

		/// <summary>
		/// Gets or sets the callback used to get a 13-byte key when SecurityData is not present.
		/// </summary>
		public GetKeyForPrimaryBootloaderApproval GetKeyForPrimaryBootloaderApproval
		{
			// Must be set whenever any package has a Bootloader, or ValidateConditionsForPbl
			// throws before the download starts.
			get => this.executable.GetKeyForPrimaryBootloaderApproval;
			set => this.executable.GetKeyForPrimaryBootloaderApproval = value;
		}

		/// <summary>
		/// Returns a string suitable for logging.
		/// </summary>
		/// <returns>A string describing the connection and protocol</returns>
		public override string ToString()
        {
            // Used for logging, so it avoids failing when no connection has been set yet.
            if (Connection != null) return $"Tea2PlusSoftwareDownload [{this.Connection}]";
            return "Tea2PlusSoftwareDownload";
        }

		private static string GetError(PreProgrammingResult result)
		{
			// A missing phase result is logged as "none", the same as a result with no errors.
			if (result == null) return "none";

			return GetErrorsAsText(result.Errors);
		}

		private static string GetError(PostProgrammingResult result)
		{
			if (result == null) return "none";

			return GetErrorsAsText(result.Errors);
		}

		/// <summary>
		/// Joins the error messages with "; ", so errors "A" and "B" give "A; B"; a null or empty
		/// list gives "none".
		/// </summary>
		private static string GetErrorsAsText(IList<Exception> errors)
		{
			if (errors == null || !errors.Any()) return "none";

			// Join all the error messages
			StringBuilder joinedErrors = new StringBuilder();

			// The flag suppresses the separator before the first message, so no leading "; "
			// appears.
			bool first = true;

			foreach (var error in errors)
			{
				if (!first) joinedErrors.Append("; ");

				first = false;
				joinedErrors.Append(error.Message);
			}

			return joinedErrors.ToString();
		}

		/// <summary>
		/// Class log used with Fatal to record validation failures before they are thrown.
		/// </summary>
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof (Tea2PlusSoftwareDownload)));

		/// <summary>
		/// Separate log named "API" that receives the human-readable trace of each download's
		/// inputs and outcome.
		/// </summary>
		private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

		private static void WriteApiLog(string format, params object[] args)
		{
			// Protetct against exceptions in logging
			BothLogs.TryLog(() => APILog.API(format, args));
		}

		/// <summary>
		/// Bootloader results are written only when present and software results only when at least
		/// one node result exists, so an erase-only or bootloader-only run prints just its own
		/// section.
		/// </summary>
		private static void LogOutputsToApiLog(string callingMethod, ISoftwareDownloadResults results)
		{
			WriteApiLog($"{callingMethod}:");

			// Bootloader result
			if (results.BootloaderResults != null)
			{
				LogResults(results.BootloaderResults, "Bootloader");
			}

			// Software trnasition results
			if (results.Count > 0)
			{
				LogResults(results, "Softwares");
			}
		}

		/// <summary>
		/// Prints one line per node, then the pre- and post-programming errors for the phase.
		/// </summary>
		private static void LogResults(IProgrammingResults results, string phase)
		{
			WriteApiLog($"    {phase} results");

			WriteApiLog($"        {results.Count} node results:");
			foreach (var result in results)
			{
				// The cast to Tea2PlusNodeId and the interpolation run before WriteApiLog is
				// entered, so a failure here is not caught by TryLog; it is caught by the catch in
				// LogCompletion.
				WriteApiLog($"        Node {((Tea2PlusNodeId)result.NodeId).ToHexString()}: {(result.Error?.Message ?? "OK")}");
			}

			WriteApiLog($"        Pre-programming errors: {GetError(results.PreProgrammingResult)}");
			WriteApiLog($"        Post-programming errors: {GetError(results.PostProgrammingResult)}");
		}

		/// <summary>
		/// Called only after ValidateCommand has passed, so Specification is non-null when the
		/// packages are read here.
		/// </summary>
		private void LogInputsToApiLog(string callingMethod)
		{
			WriteApiLog($"{callingMethod}:");

			// A missing fingerprint is printed as "none" rather than failing on the null.
			WriteApiLog($"        Fingerprint:{(Fingerprint != null ? Fingerprint.TesterIdentity + " " + Fingerprint.Date.ToString() : "none")}, AbortOnNodeError:{AbortOnNodeError}.");

			// Bootloader inputs
			if (Specification.Packages.Any(p => p.Value.Bootloader != null))
			{
				// A phase's sequence control is logged only when some package uses that phase,
				// e.g. BootloaderSequenceControl only if any package has a Bootloader.
				LogSequenceControlToApiLog("Bootloader", BootloaderSequenceControl);
			}

			// Software inputs
			if (Specification.Packages.Any(p => p.Value.Softwares.Any()))
			{
				LogSequenceControlToApiLog("Softwares", SequenceControl);
			}

			if (EraseMemoryOnly)
			{
				// Only the true case is printed; the normal download leaves this line out.
				WriteApiLog($"        EraseMemoryOnly: True");
			}

			WriteApiLog("        Specification:");
			WriteApiLog("        [");
			foreach (var package in Specification.Packages)
			{
				var node = package.Key;
				WriteApiLog($"          (Node: {node} ");
				WriteApiLog("           Package:");
				WriteApiLog("           [");
				WriteApiLog($"             TargetNodeInfo.NodeFamily: {package.Value.TargetNodeInfo.NodeFamily}");
				WriteApiLog($"             TargetNodeInfo.NodeType: {package.Value.TargetNodeInfo.NodeType}");
				WriteApiLog($"             TargetNodeInfo.NodePosition: {package.Value.TargetNodeInfo.NodePosition}");
				WriteApiLog($"             TargetNodeInfo.HardwarePartNumber: {package.Value.TargetNodeInfo.HardwarePartNumber}");
				WriteApiLog("             HardwarePartNumber: {0}", package.Value.HardwarePartNumber);

				if (package.Value.Bootloader != null)
				{
					var bootloader = package.Value.Bootloader;
					var software = bootloader.Software;

					WriteApiLog("             Bootloader:");
					WriteApiLog("             [");
					WriteApiLog($"               DoipEnabled: {bootloader.DoipEnabled?.ToString() ?? "Unknown"}");
					WriteApiLog("               SecondaryBootloader: {0}", bootloader.SecondaryBootloader?.ToString() ?? "none");
					WriteApiLog("               SecurityData: {0}", bootloader.SecurityData?.GetType().FullName ?? "none");
					WriteApiLog("               TotalSize: {0}", bootloader.TotalSize);
					WriteApiLog("               TotalSoftwareSize: {0}", bootloader.TotalSoftwareSize);
					// The validation and write-time estimates need a concrete software to estimate
					// from, so they are skipped when the bootloader carries no Software.
					if (software != null)
					{
						WriteApiLog("               SoftwareValidationTime: {0}", TimeInMs(bootloader.SoftwareValidationTime.GetEstimate(software)));
						WriteApiLog("               MaxWriteTime: {0}", TimeInMs(bootloader.MaximumWriteTime.GetEstimate(software)));
					}
					WriteApiLog("               MaxCheckProgrammingDependenciesTime: {0}", TimeInMs(bootloader.PackageProgrammingTimeouts.MaximumCheckProgrammingDependenciesMs));
					WriteApiLog("               MaxHardResetTime: {0}", TimeInMs(bootloader.PackageProgrammingTimeouts.MaximumHardResetMs));

					WriteApiLog("               Software: {0}", bootloader.Software?.ToString() ?? "None");
					WriteApiLog("             ]");
				}

				if (package.Value.Softwares.Any())
				{
					WriteApiLog($"             DoipEnabled: {package.Value.DoipEnabled?.ToString() ?? "Unknown"}");
					WriteApiLog("             SecondaryBootloader: {0}", package.Value.SecondaryBootloader?.ToString() ?? "none");
					WriteApiLog("             SecurityData: {0}", package.Value.SecurityData?.GetType().FullName ?? "none");
					WriteApiLog("             TotalSize: {0}", package.Value.TotalSize);
					WriteApiLog("             TotalSoftwareSize: {0}", package.Value.TotalSoftwareSize);
					// Sums each software's validation estimate, e.g. estimates of 200 and 300 for
					// two softwares log "500 ms".
					WriteApiLog("             TotalSoftwareValidationTime: {0}", TimeInMs(package.Value.Softwares.Sum(s => package.Value.SoftwareValidationTime.GetEstimate(s))));
					WriteApiLog("             MaxCheckProgrammingDependenciesTime: {0}", TimeInMs(package.Value.PackageProgrammingTimeouts.MaximumCheckProgrammingDependenciesMs));
					WriteApiLog("             MaxHardResetTime: {0}", TimeInMs(package.Value.PackageProgrammingTimeouts.MaximumHardResetMs));

					WriteApiLog("             Softwares:");
					WriteApiLog("             [");

					foreach (var software in package.Value.Softwares)
					{
						WriteApiLog($"               {software.ToString()}");
					}

					WriteApiLog("             ]");
				}

				WriteApiLog($"           ])");
			}
			WriteApiLog("        ]");
		}

		private void LogSequenceControlToApiLog(string phase, ISequenceControl sequenceControl)
		{
			// Writes all sequence-control switches for one phase on a single line; a missing DoIP
			// TCP/IP setting prints "none".
			WriteApiLog(
			    "        " + phase + $" phase: IncludePreProgrammingStep:{sequenceControl.IncludePreProgrammingStep}, ProgrammingBusSpeed:{sequenceControl.ProgrammingBusSpeed}, ContinueDespiteError:{sequenceControl.ContinueDespiteError}, UseDoipForProgrammingStep:{sequenceControl.UseDoipForProgrammingStep}, TcpIpForDoipProgrammingStep:{(sequenceControl.TcpIpForDoipProgrammingStep == null ? "none" : sequenceControl.TcpIpForDoipProgrammingStep.ToString())}.");
		}

		/// <summary>
		/// One overload per integer type lets int, long and uint timeouts and estimates all be
		/// printed with the " ms" suffix without conversions at the call sites.
		/// </summary>
		private string TimeInMs(int time)
		{
			return time.ToString() + " ms";
		}

		private string TimeInMs(long time)
		{
			return time.ToString() + " ms";
		}

		private string TimeInMs(uint time)
		{
			return time.ToString() + " ms";
		}

		/// <summary>
		/// Programs a set of software packages into a set of nodes.
		/// </summary>
		/// <returns>
		/// A result which contains an <see cref="IProgrammingResults"/> for each software package that was programmed.
		/// If execution failed, an exception is thrown.
		/// </returns>
		public Task<ISoftwareDownloadResults> ExecuteAsync(IProgress<SoftwareDownloadProgress> progress, CancellationToken cancellationToken)
		{
			try
			{
				// Validation and input logging run synchronously, so invalid settings throw
				// directly from this call instead of producing a faulted task.
				ValidateCommand();

				LogInputsToApiLog("Tea2PlusSoftwareDownload.ExecuteAsync");
				// The adapter turns each raw (Progress, object) report into an accumulated
				// SoftwareDownloadProgress through ProgressMapper; the overloads without progress
				// pass null into it unchanged.
				ProgressAdapter<SoftwareDownloadProgress>? adapter = new ProgressAdapter<SoftwareDownloadProgress>(progress, ProgressMapper);
				return this.executor.RunAsync(cancellationToken, progress: adapter);
			}
			catch (Exception ex)
			{
				// Only exceptions raised before RunAsync returns are logged here; failures during
				// the run are logged by the Executable's completion logging.
				WriteApiLog($"Tea2PlusSoftwareDownload.ExecuteAsync: Exception:{ex}");
				throw;
			}
		}

		/// <summary>
		/// Programs a set of software packages into a set of nodes.
		/// </summary>
		/// <returns>
		/// A result which contains an <see cref="IProgrammingResults"/> for each software package that was programmed.
		/// If execution failed, an exception is thrown.
		/// </returns>
		public Task<ISoftwareDownloadResults> ExecuteAsync(IProgress<SoftwareDownloadProgress> progress)
		{
			// Convenience overload that gives no way to cancel.
			return ExecuteAsync(progress, CancellationToken.None);
		}

		/// <summary>
		/// Programs a set of software packages into a set of nodes.
		/// </summary>
		/// <returns>
		/// A result which contains an <see cref="IProgrammingResults"/> for each software package that was programmed.
		/// If execution failed, an exception is thrown.
		/// </returns>
		public Task<ISoftwareDownloadResults> ExecuteAsync(CancellationToken cancellationToken)
		{
			// Convenience overload without progress reporting.
			return ExecuteAsync(null, cancellationToken);
		}

		/// <summary>
		/// Programs a set of software packages into a set of nodes.
		/// </summary>
		/// <returns>
		/// A result which contains an <see cref="IProgrammingResults"/> for each software package that was programmed.
		/// If execution failed, an exception is thrown.
		/// </returns>
		public Task<ISoftwareDownloadResults> ExecuteAsync()
		{
			// Convenience overload with neither progress nor cancellation.
			return ExecuteAsync(null, CancellationToken.None);
		}

		private SoftwareDownloadProgress ProgressMapper((Progress progress, object additionalData) touple)
		{
			(Progress progress, object additionalData) = touple;
			// Each report's Details must be a SoftwareDownloadStage, because its phase drives the
			// accumulation below.
			SoftwareDownloadStage? stage = (SoftwareDownloadStage)progress.Details;
			SoftwareDownloadPhase phase = stage.Phase;

			var nodeResults = additionalData as IList<ISoftwareDownloadNodeProgress>;
			var outputProgress = new SoftwareDownloadProgress(nodeResults, progress.BasisPoints, progress.Details as ISoftwareDownloadStage);

			// The first report is kept as is; each later report is merged into the stored
			// progress, and the isNewPhase flag tells Accumulate whether the phase has changed
			// since the previous report.
			if (this.executable.currentProgress == null)
			{
				this.executable.currentProgress = outputProgress;
			}
			else
			{
				bool isNewPhase = phase != this.executable.currentPhase;
				this.executable.currentProgress = this.executable.currentProgress.Accumulate(outputProgress, isNewPhase);
			}

			// Recorded after the comparison so that the next report is compared with this one's
			// phase.
			this.executable.currentPhase = phase;

			Check.CastNotNull.Require(log, progress, "Progress", "additionalData");

			// The accumulated currentProgress kept on the executable is what the caller receives.
			return this.executable.currentProgress!;
		}

		/// <summary>
		/// The order matters: authorization comes first, and the null checks on Specification and
		/// Connection precede the per-package checks and CheckDoipConditions, which read both.
		/// </summary>
		private void ValidateCommand()
		{
			if (!IsAuthorized())
				throw log.Fatal(new InvalidOperationException("Authorization key is not valid."));

			if (this.Specification == null)
				throw log.Fatal(new InvalidOperationException("Specification must not be null."));

			// Rejects any software whose size is zero or negative before module types are
			// examined.
			Validate(this.Specification);

			if (this.Connection == null)
				throw log.Fatal(new InvalidOperationException("Connection must not be null."));

			foreach (KeyValuePair<INode, ISoftwarePackage> package in this.Specification.Packages)
			{
				foreach (ISoftware? download in package.Value.Softwares)
				{
					// MainHW, SubHW and SBL are rejected as module types; PBL is rejected with a
					// message pointing to the Bootloader property; every other module type passes.
					switch (download.ModuleType)
					{
						case ModuleType.MainHW:
							throw new ModuleValidationException($"{ModuleType.MainHW} is not a valid software download module type", ModuleType.MainHW);
						case ModuleType.SubHW:
							throw new ModuleValidationException($"{ModuleType.SubHW} is not a valid software download module type", ModuleType.SubHW);
						case ModuleType.PBL:
							throw new InvalidOperationException($"{nameof(ModuleType.PBL)} must not be part of property {nameof(ISoftwarePackage.Softwares)}. {ModuleType.PBL} must be specified in property {nameof(ISoftwarePackage.Bootloader)}.");
						case ModuleType.SBL:
							throw new ModuleValidationException($"{ModuleType.SBL} is not a valid software download module type", ModuleType.SBL);
					}
				}

				// Runs for every package but only acts when the package carries a Bootloader.
				ValidateConditionsForPbl(package);
			}

			// Both phases are checked, because either sequence control can switch its programming
			// step to DoIP.
			CheckDoipConditions(SequenceControl);
			CheckDoipConditions(BootloaderSequenceControl);
		}

		private void CheckDoipConditions(ISequenceControl sequenceControl)
		{
			// Skips a null sequence control; both have non-null defaults and their setters refuse
			// null.
			if (sequenceControl != null)
			{
				// A phase counts as DoIP when its UseDoipForProgrammingStep flag is set or when
				// its AdvancedSequenceControl names a programming connection or DoIP adapter.
				if (sequenceControl.UseDoipForProgrammingStep || IsDoIP(sequenceControl as AdvancedSequenceControl))
				{
					// With DoIP the bus speed cannot be changed, so the requested speed must be
					// DontCare or equal the connection adapter's current bus speed compared as a
					// uint; any other value throws.
					if (sequenceControl.ProgrammingBusSpeed != ProgrammingBusSpeed.DontCare && (uint)sequenceControl.ProgrammingBusSpeed != Connection.Settings.AdapterSettings.BusSpeed)
						throw new InvalidOperationException($"Bus speed change not possible when transfer is {nameof(DoIP)}. Connection bus speed: {(ProgrammingBusSpeed)Connection.Settings.AdapterSettings.BusSpeed}, specified bus speed: {(sequenceControl.ProgrammingBusSpeed)}.");

					// A DoIP phase allows only a single package, so a specification with two or
					// more nodes throws.
					if (this.Specification.Packages.Count > 1)
						throw new InvalidOperationException($"Programming of multiple {nameof(DoIP)} nodes is not yet supported.");
				}
			}
		}

		/// <summary>
		/// For a package with a Bootloader, requires the approval-key callback and a PBL entry
		/// among the node's identified software components.
		/// </summary>
		private void ValidateConditionsForPbl(KeyValuePair<INode, ISoftwarePackage> package)
		{
			if (package.Value.Bootloader == null) return;

			if (this.GetKeyForPrimaryBootloaderApproval == null)
				throw log.Fatal(new InvalidOperationException($"{nameof(GetKeyForPrimaryBootloaderApproval)} must not be null when package contains PBL."));

			var tea2PlusNode = package.Key as Tea2PlusNode;

			// A key that is not a Tea2PlusNode, or one lacking identification or components,
			// yields null here and so fails the check below.
			ApplicationComponent? pblSwComponent = tea2PlusNode
                ?.Identification
                ?.SoftwareComponents
                ?.FirstOrDefault(sw => sw.ModuleType == ModuleType.PBL);

            if (pblSwComponent == null)
			{
                // Uses the hex node id for a Tea2PlusNode and falls back to the generic Id
                // otherwise.
                string? errorMessage = $"Node {tea2PlusNode?.Id.ToHexString() ?? package.Key.Id.ToString()} does not have PBL part number present. Such a part number must be present when package contains a PBL.";
				throw log.Fatal(new InvalidOperationException(errorMessage));
			}
		}

		private bool IsDoIP(AdvancedSequenceControl? advancedSequenceControl)
		{
			// A null or plain sequence control counts as non-DoIP; an advanced one counts as DoIP
			// if either its programming connection or its DoIP adapter is set.
			if (advancedSequenceControl != null && (advancedSequenceControl.Programming.Connection != null || advancedSequenceControl.Programming.DoipAdapter != null))
				return true;
			return false;
		}

		private static bool IsAuthorized()
		{
			// Authorized only when the key held by ApiAuthorizer equals RequiredKey exactly; any
			// other value fails validation.
			bool isAuthorized = (ApiAuthorizer.SoftwareDownloadAuthorizationKey == RequiredKey);
			return isAuthorized;
		}

#pragma warning disable SMA0040

        /// <summary>
        /// Only the Softwares lists are checked; a bootloader's size is not tested here.
        /// </summary>
        private void Validate(IDownloadSpecification specification)
        {
            foreach (var package in specification.Packages)
            {
                foreach (var software in package.Value.Softwares)
                    if (software.TotalSize <= 0)
                        throw new ZeroSizeSoftwareException("Software must have a size. At least 1 byte.", software, package.Key);
            }
        }

#pragma warning restore SMA0040

        /// <summary>
        ///     Gets or sets a value indicating erasing memory is the only task to be performed / if true.
        /// </summary>
        public bool EraseMemoryOnly
		{
			get => this.executable.EraseMemoryOnly;
			set
			{
				// The new value is stored only after the Authorize call for EraseMemoryOnly
				// returns.
				ApiAuthorizer.Authorize(MethodAuthorization.EraseMemoryOnly);

				this.executable.EraseMemoryOnly = value;
			}
		}

		/// <summary>
		/// A class that can be used for monitoring CPU usage of specific commands.
		/// </summary>
		public TimeMonitor Monitor => this.executor.Monitor;

		/// <summary>
		/// Created in the constructors around the Executable; it runs the download and supplies the
		/// TimeMonitor exposed by Monitor.
		/// </summary>
		private readonly Executor<ISoftwareDownloadResults, IList<ISoftwareDownloadNodeProgress>> executor;

		/// <summary>
		/// Gets or sets a value indicating whether the fingerprint is written at the 00 seed response.
		/// </summary>
		public bool WriteFingerPrintAt00SeedResp
		{
			get => this.executable.WriteFingerPrintAt00SeedResp;
			set => this.executable.WriteFingerPrintAt00SeedResp = value;
		}

        /// <summary>
        /// Holds every setting of the command and builds a fresh request from them at each run, so
        /// the outer properties are plain forwards to these fields.
        /// </summary>
        private sealed class Executable : IExecutable<ISoftwareDownloadResults, IList<ISoftwareDownloadNodeProgress>>
        {
            /// <summary>
            /// Both phases default to a plain SequenceControl, which never adds a second connection
            /// to reserve.
            /// </summary>
            internal ISequenceControl SequenceControl = new SequenceControl();
            internal ISequenceControl BootloaderSequenceControl = new SequenceControl();
            internal IConnection Connection;
	        internal IDownloadSpecification Specification;
	        internal bool AbortOnNodeError;
			internal bool WriteFingerPrintAt00SeedResp;

			private readonly object request; // Used to reserve communication

            private Executor<ISoftwareDownloadResults, IList<ISoftwareDownloadNodeProgress>> executor;

			/// <summary>
			/// currentProgress and currentPhase carry ProgressMapper's accumulated progress and
			/// last seen phase from one report to the next.
			/// </summary>
			public SoftwareDownloadProgress? currentProgress;
            /// <summary>
            /// Starting value for the last seen phase before any report has arrived.
            /// </summary>
            public SoftwareDownloadPhase currentPhase = (SoftwareDownloadPhase)int.MaxValue;

			public bool EraseMemoryOnly;
			public GetKeyForPrimaryBootloaderApproval GetKeyForPrimaryBootloaderApproval;

			public Executable(object request)
            {
                this.request = request;
            }

            /// <summary>
            /// The only way the Executable's executor reference is assigned; ExecuteAsync reads its
            /// Monitor.
            /// </summary>
            public Executor<ISoftwareDownloadResults, IList<ISoftwareDownloadNodeProgress>> Executor { set => this.executor = value; }

			/// <summary>
			/// Casts each package key to Tea2PlusNode; a key of another type becomes a null entry
			/// in the list.
			/// </summary>
			private IList<Tea2PlusNode> GetNodes()
            {
                List<Tea2PlusNode> targets = new List<Tea2PlusNode>();

                foreach (KeyValuePair<INode, ISoftwarePackage> software in this.Specification.Packages)
                    targets.Add((software.Key as Tea2PlusNode)!);
                return targets;
            }

            /// <inheritdoc />
            public Task<ISoftwareDownloadResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)>? progress = null)
            {
                // Passing the token to Task.Run means a token that is already cancelled skips the
                // body, so nothing is reserved or logged.
                return Task.Run<ISoftwareDownloadResults>(() =>
                {
                    // Reservation precedes the try block; the finally releases the same
                    // connections once the run ends by result, exception or cancellation.
                    ReserveConnection();

                    Exception? exception = null;
                    SoftwareDownloadResults? results = null;

                    try
                    {
                        // A missing ISO 14229 layer throws inside the try, so it is still logged
                        // as an error and the connections are released.
                        IDiagnosticServices appLayer = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
                        if (appLayer == null)
                            throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");

                        // The request captures the current settings, so changes to the command
                        // during a run do not reach this task.
                        var task = new ServerProgrammingTask(new Tea2PlusSoftwareDownloadRequest
                        {
	                        AppLayer = appLayer,
	                        Sa = ConnectionToAddress<TesterAddress>.Instance.Get(Connection),
	                        AbortOnNodeError = AbortOnNodeError,
	                        SequenceControl = SequenceControl,
	                        Priority = Priority,
	                        Fingerprint = Fingerprint,
	                        EraseMemoryOnly = EraseMemoryOnly,
							GetKeyForPrimaryBootloaderApproval = GetKeyForPrimaryBootloaderApproval,
							BootloaderSequenceControl = BootloaderSequenceControl,
							WriteFingerPrintAt00SeedResp = WriteFingerPrintAt00SeedResp
						}, this.Specification);
						// Sharing the executor's monitor lets the public Monitor property report
						// this task's timing.
						task.TimeMonitor = executor.Monitor;

						// The driver receives the adapter built in ExecuteAsync; progress of any
						// other type becomes null through the 'as' cast, and the driver is
						// disposed after the run.
						using (var driver = new TaskDriver<SoftwareDownloadProgress>(task, cancellationToken, progress as ProgressAdapter<SoftwareDownloadProgress>))
                        {
                            driver.Execute();
							// The result is read only after Execute returns, i.e. after the task
							// has finished or thrown.
							results = task.GetResult();

							LogStatistics(results, Connection);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is kept for LogCompletion and rethrown so that the
                        // returned task faults with it.
                        exception = ex;
                        throw;
                    }
                    finally
                    {
                        // Completion is logged before the connections are released; LogCompletion
                        // catches its own exceptions, so UnreserveConnection is always reached.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, results);

                        UnreserveConnection();
                    }

                    return results;
                }, cancellationToken);
            }

			private static void LogStatistics(SoftwareDownloadResults results, IConnection connection)
			{
				// Nothing to report when the run produced no results.
				if (results == null) return;

				// Make it available for external callers.
				results.NodeResultErrorText = GetNodeResultErrorText(results);

				// Statistics go to a logger whose name is derived from the connection.
				BothLogs log = new BothLogs(new DoubleLog(ApplicationLog.GetSwdlStatisticsLoggerName(connection)));

				if (results.BootloaderResults != null)
				{
					foreach (string line in results.BootloaderResults.CreateStatisticsReport())
					{
						BothLogs.TryLog(() => log.API(line));
					}
				}

				// The software report is written when any node result exists or when either the
				// pre- or post-programming result exists, even with zero node results.
				if (results.Count > 0 || results.PreProgrammingResult != null || results.PostProgrammingResult != null)
				{
					foreach (string line in results.CreateStatisticsReport())
					{
						BothLogs.TryLog(() => log.API(line));
					}
				}
			}

			/// <summary>
			/// Returns null when no node failed; e.g. one failure on node 5 gives "Node 5 failed -
			/// &lt;message&gt;", while two or more failures give "Multiple node errors - " followed
			/// by the last failure's message.
			/// </summary>
			private static string GetNodeResultErrorText(SoftwareDownloadResults results)
			{
				List<ISoftwareDownloadNodeResult> nodeResults = new List<ISoftwareDownloadNodeResult>(results);
				bool hasErrors = false;
				string? error = null;

				foreach (ISoftwareDownloadNodeResult nodeResult in nodeResults)
				{
					if (nodeResult.Error != null) 
					{
						if (hasErrors)
						{
							error = "Multiple node errors - " + nodeResult.Error.Message;
						}
						else
						{
							hasErrors = true;
							error = "Node " + nodeResult.NodeId?.ToString() + " failed - " + nodeResult.Error.Message;
						}
					}
				}

				return error;
			}

			/// <summary>
			/// Releases the same connections that ReserveConnection took, in the same order, using
			/// the same request object as the key.
			/// </summary>
			private void UnreserveConnection()
			{
				Tea2PlusContext.SessionManager.SessionCoordinators[this.Connection].Unreserve(this.request);

				var timeshareConnection = GetSecondConnection(this.SequenceControl);
				if (timeshareConnection != null)
				{
					Tea2PlusContext.SessionManager.SessionCoordinators[timeshareConnection].Unreserve(this.request);
				}

				timeshareConnection = GetSecondConnection(this.BootloaderSequenceControl);
				if (timeshareConnection != null)
				{
					Tea2PlusContext.SessionManager.SessionCoordinators[timeshareConnection].Unreserve(this.request);
				}
			}

			/// <summary>
			/// Only an AdvancedSequenceControl with a programming Connection adds a second
			/// connection; a DoIP adapter alone adds none.
			/// </summary>
			private Connection? GetSecondConnection(ISequenceControl? sequenceControl)
			{
				var advancedSequenceControl = sequenceControl as AdvancedSequenceControl;
				return advancedSequenceControl?.Programming.Connection;
			}

			private void ReserveConnection()
			{
				// The main connection is reserved first, then the software phase's and the
				// bootloader phase's programming connections when they are set.
				Tea2PlusContext.SessionManager.SessionCoordinators[this.Connection].Reserve(this.request);

				var timeshareConnection = GetSecondConnection(this.SequenceControl);
				if (timeshareConnection != null)
				{
					Tea2PlusContext.SessionManager.SessionCoordinators[timeshareConnection].Reserve(this.request);
				}

				timeshareConnection = GetSecondConnection(this.BootloaderSequenceControl);
				if (timeshareConnection != null)
				{
					Tea2PlusContext.SessionManager.SessionCoordinators[timeshareConnection].Reserve(this.request);
				}
			}

			/// <summary>
			/// Cancellation takes precedence over an exception, which takes precedence over
			/// results; with none of these nothing is written, and the empty catch keeps logging
			/// from replacing the download's outcome.
			/// </summary>
			private void LogCompletion(bool isCancelled, Exception? exception, ISoftwareDownloadResults? results)
            {
                try
                {
                    if (isCancelled)
                        WriteApiLog($"Tea2PlusSoftwareDownload.Completion: Cancelled");
                    else if (exception != null)
                        WriteApiLog($"Tea2PlusSoftwareDownload.Completion: Error: {exception.Message}");
                    else if (results != null)
                        LogOutputsToApiLog("Tea2PlusSoftwareDownload.Completion", results);
                }
                catch
                {
                }
            }

            /// <summary>
            /// The priority in case the connection is shared with SysDia.
            /// </summary>
            public int Priority { get; set; }

            /// <summary>
            ///     Gets or sets the Fingerprint, typically the testerId and datetime of a previous session.
            /// </summary>
            public Fingerprint? Fingerprint { get; set; }
        }

        /// <summary>
		/// A sequence control that also gives access to the settings of the individual programming steps.
		/// </summary>
		public class AdvancedSequenceControl : SequenceControl
        {
            /// <summary>
            /// Get pre-programming configuration.
            /// </summary>
            public PreProgramming PreProgramming { get; } = new PreProgramming();

            /// <summary>
            /// Internal; its Connection or DoipAdapter switches the programming step to DoIP, and
            /// its Connection is also reserved for the run.
            /// </summary>
            internal Programming Programming { get; } = new Programming();

            /// <summary>
            /// Get post-programming configuration.
            /// </summary>
            public PostProgramming PostProgramming { get; } = new PostProgramming();

            /// <summary>
            ///     Initializes a new instance of the <see cref="AdvancedSequenceControl" /> class.
            /// </summary>
            public AdvancedSequenceControl()
            {
            }

            /// <summary>
            /// Copies the base settings and, when the source is advanced, builds new step objects,
            /// so later changes to one instance do not affect the other.
            /// </summary>
            internal AdvancedSequenceControl(ISequenceControl other)
                : base(other)
            {
                if (other is AdvancedSequenceControl otherAdvancedSequenceControl)
                {
                    PreProgramming = new PreProgramming(otherAdvancedSequenceControl.PreProgramming);
                    Programming = new Programming(otherAdvancedSequenceControl.Programming);
                    PostProgramming = new PostProgramming(otherAdvancedSequenceControl.PostProgramming);
                }
            }

            /// <summary>
            /// Allows the programming to go back to a session not locking the DIU.
            /// </summary>
            public bool GotoProgrammingSessionBeforeSwitchToDoip { get; set; }
        }

        /// <summary>
        /// Holds the DoIP programming targets together with a temporary connection that can be set
        /// and closed from different threads.
        /// </summary>
        internal class Programming
        {
            /// <summary>
            /// Guards only temporaryConnection; Connection and DoipAdapter are plain properties
            /// without locking.
            /// </summary>
            private readonly Lock syncObject = new Lock();
            private IConnection? temporaryConnection;

            internal Programming()
            {
            }

            /// <summary>
            /// The temporary connection is not copied, so the copy starts without one.
            /// </summary>
            internal Programming(Tea2PlusSoftwareDownload.Programming other)
            {
                Connection = other.Connection;
                DoipAdapter = other.DoipAdapter;
            }

            public Connection? Connection { get; set; }

            public IDoipAdapter? DoipAdapter { get; set; }

            internal IDiagnosticServices? GetAppLayer()
            {
                // A permanent Connection is preferred over the temporary one; with neither set,
                // null is returned.
                IConnection? connection = Connection ?? TemporaryConnection;
                if (connection != null) return Tea2PlusContext.CommunicationBroker.GetIso14229Internal(connection);
                return null;
            }

            internal IConnection? TemporaryConnection
            {
                get
                {
                    lock (syncObject)
                    {
                        return temporaryConnection;
                    }
                }
                set
                {
                    lock (syncObject)
                    {
                        temporaryConnection = value;
                    }
                }
            }

            /// <summary>
            /// The field is swapped out under the lock and closed outside it, so Close does not
            /// hold the lock and a concurrent second call finds null and does nothing.
            /// </summary>
            internal void DisconnectTemporary()
            {
                IConnection? connect;
                lock (syncObject)
                {
                    connect = temporaryConnection;
                    temporaryConnection = null;
                }

                if (connect != null) connect.Close();
            }
        }

        /// <summary>
        /// Programming certain functions.
        /// </summary>
        public class PreProgramming
        {
            /// <summary>
            /// Gets or sets a value to enable Control DTCs step
            /// (default is true).
            /// </summary>
            public bool IncludeControlDtcSetting { get; set; } = true;

            /// <summary>
            /// Gets or sets a value to enable Communication Control steps
            /// (default is true).
            /// </summary>
            public bool IncludeCommunicationControl { get; set; } = true;

            internal PreProgramming()
            {
            }

            /// <summary>
            /// Copies both switches, so the new instance is independent of the source.
            /// </summary>
            internal PreProgramming(Tea2PlusSoftwareDownload.PreProgramming other)
            {
                IncludeControlDtcSetting = other.IncludeControlDtcSetting;
                IncludeCommunicationControl = other.IncludeCommunicationControl;
            }
        }

        /// <summary>
        /// Programming certain functions.
        /// </summary>
        public class PostProgramming
        {
            /// <summary>
            /// Gets or sets a value to enable the post-programming step
            /// (default is true).
            /// </summary>
            public bool Include { get; set; } = true;

            /// <summary>
            /// Named default shared by the property initializer below.
            /// </summary>
            internal const bool DefaultUseIndividualResetAndAwakeDetection = true;

            internal bool UseIndividualResetAndAwakeDetection { get; set; } = DefaultUseIndividualResetAndAwakeDetection;

            internal PostProgramming()
            {
            }

            /// <summary>
            /// Copies all three settings, including the internal reset and awake detection switch.
            /// </summary>
            internal PostProgramming(Tea2PlusSoftwareDownload.PostProgramming other)
            {
                Include = other.Include;
                TransitionService = other.TransitionService;
                UseIndividualResetAndAwakeDetection = other.UseIndividualResetAndAwakeDetection;
            }

            /// <summary>
			/// Gets or sets the type of service used during the transition service sequence
			/// before reading final memory version/header.
            /// </summary>
            public Service TransitionService { get; set; }

            /// <summary>
            /// The transition service.
            /// </summary>
            public enum Service
            {
                /// <summary>
                /// EcuReset.
                /// </summary>
                EcuReset,

                /// <summary>
                /// DiagnosticSessionControl.
                /// </summary>
                DiagnosticSessionControl
            }
        }
    }
}
