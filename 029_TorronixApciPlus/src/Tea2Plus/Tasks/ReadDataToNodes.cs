/*
 * Reads diagnostic data from vehicle nodes. ReadDataTask is a parallel set with one
 * ReadNodeDataTask per node. That child is created the first time a data identifier or memory
 * range is added for the node, by physical address or by MSW part number, and kept ordered by
 * physical address. ReadDataTask merges the children's results and progress, and records a start
 * and end point in TimeMonitor around the run. ReadDataToNodeTask is a sequential set for one
 * node: it first reads the ECU hardware number DID, then Cliff entries take ContinueAfterFirstTask
 * and later result handlers. These queue further DID reads, store the answers and errors in the
 * node's identification, may add caption tasks, and finally raise CompletionEvent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	internal class ReadDataTask : ParallelTaskSet
	{
		/// <summary>
		/// Set true in the constructor so the State getter cannot record an end before
		/// InitMonitoring has assigned real TimeMonitor indexes; InitMonitoring clears it, and the
		/// getter sets it again after recording the end once.
		/// </summary>
		private bool endReported;

		private readonly IDiagnosticServices appLayer;

		private ushort sa;

		private readonly IVehicle vehicle;

		/// <summary>
		/// All three indexes stay -1 until InitMonitoring reserves real point and measurement
		/// slots.
		/// </summary>
		private Measurement measurement = new Measurement(-1, -1, -1);

		private bool isInitiated;

		private bool abortOnError;

		private bool abortOnAdapterError;

		private Fingerprint fingerprint;

		private bool optimizeRanges;

		private readonly TimingParameters? specificTimingForRead;

		private ICommandControl commandControl;

		internal ReadDataTask(IDiagnosticServices appLayer, ushort sa, IVehicle vehicle, int priority, bool abortOnError, bool abortOnAdapterError, Fingerprint fingerprint, bool optimizeRanges, ICommandControl commandControl, TimingParameters? specificTimingForRead = null)
			: base(priority)
		{
			this.appLayer = appLayer;
			this.sa = sa;
			this.vehicle = vehicle;
			this.abortOnError = abortOnError;
			this.abortOnAdapterError = abortOnAdapterError;
			this.fingerprint = fingerprint;
			this.optimizeRanges = optimizeRanges;
			this.commandControl = commandControl;
			this.specificTimingForRead = specificTimingForRead;
			endReported = true;
		}

		public override void Execute()
		{
			// Only the first Execute reserves the measurement and clocks the start; later calls go
			// straight to the parallel base execution.
			if (!isInitiated)
			{
				Initiate();
				Clock(measurement.Start);
			}
			base.Execute();
		}

		private void Initiate()
		{
			isInitiated = true;
			InitMonitoring();
		}

		public override TaskState State
		{
			get
			{
				TaskState state = base.State;
				// The end is clocked lazily, on the first State read that sees Completed or
				// Failed, and the duration from start to end is stored in MeasuredTicks.
				if ((state == TaskState.Completed || state == TaskState.Failed) && !endReported)
				{
					Clock(measurement.End);
					MeasuredTicks = TimeMonitor.Add(measurement.Duration, measurement.Start, measurement.End);
					endReported = true;
				}
				return state;
			}
		}

		public IDictionary<Tea2PlusNode, ReadNodeDataResult> GetResult()
		{
			// A failed set rethrows the first child exception instead of returning partial data; a
			// set that is still running returns null.
			if (State == TaskState.Failed)
			{
				Exception firstException = GetFirstException();
				AssertNotNull(firstException);
				throw firstException;
			}
			if (State != TaskState.Completed)
			{
				return null;
			}
			IDictionary<Tea2PlusNode, ReadNodeDataResult> dictionary = new Dictionary<Tea2PlusNode, ReadNodeDataResult>();
			// The explicit element type casts every entry, so Tasks must only ever hold
			// Shield<ReadNodeDataTask>, which CreateOrGetNodeTask guarantees.
			foreach (Shield<ReadNodeDataTask> task in Tasks)
			{
				ReadNodeDataResult result = task.Shielded.GetResult();
				if (result != null)
				{
					// Dictionary.Add throws on a repeated key; FindTask keeps at most one child
					// per node, and nodes whose result is null are left out.
					dictionary.Add(task.Shielded.Node, result);
				}
			}
			return dictionary;
		}

		public override Progress GetProgress()
		{
			if (!isInitiated)
			{
				return new Progress(0);
			}
			if (State == TaskState.Completed)
			{
				return new Progress(100);
			}
			// Each node's percentage is weighted by its number of service tasks, e.g. node A with
			// 3 tasks at 100% and node B with 1 task at 0% gives 300 / 4 = 75; integer division
			// truncates, and no service tasks at all counts as 100.
			int weightedPercentageSum = 0;
			int serviceTaskCount = 0;
			foreach (Shield<ReadNodeDataTask> task in Tasks)
			{
				int numberOfServiceTasks = task.Shielded.NumberOfServiceTasks;
				weightedPercentageSum += numberOfServiceTasks * task.Shielded.GetProgress().Percentage;
				serviceTaskCount += numberOfServiceTasks;
			}
			if (serviceTaskCount == 0)
			{
				return new Progress(100);
			}
			return new Progress(weightedPercentageSum / serviceTaskCount);
		}

		public override object PopProgressItems()
		{
			IDictionary<Tea2PlusNode, ReadNodeDataResult> progressResult = new Dictionary<Tea2PlusNode, ReadNodeDataResult>();
			if (!isInitiated)
			{
				return progressResult;
			}
			foreach (Shield<ReadNodeDataTask> task in Tasks)
			{
				// Only items that a child pops as a ReadNodeDataResult are collected, keyed by
				// that child's node; other popped values are dropped.
				if (task.Shielded.PopProgressItems() is ReadNodeDataResult value)
				{
					progressResult.Add(task.Shielded.Node, value);
				}
			}
			return progressResult;
		}

		/// <summary>
		/// Single throws when no node or more than one node has this physical address, and Cast
		/// throws if any vehicle node is not a Tea2PlusNode.
		/// </summary>
		public void AddDataIdentifier(ushort physicalAddress, ushort did, int size, byte accessLevel)
		{
			AddDataIdentifier(FindNode(physicalAddress), did, size, accessLevel);
		}

		public void AddRange(ushort physicalAddress, Tea2PlusMemoryRange memoryRange, byte accessLevel)
		{
			AddRange(FindNode(physicalAddress), memoryRange, accessLevel);
		}

		/// <summary>
		/// The MSW overloads apply the request to every matching node, so they may touch several
		/// nodes or none at all.
		/// </summary>
		public void AddDataIdentifier(string msw, ushort did, int size, byte accessLevel)
		{
			AddDataIdentifier(FindNodes(msw), did, size, accessLevel);
		}

		public void AddRange(string msw, Tea2PlusMemoryRange memoryRange, byte accessLevel)
		{
			AddRange(FindNodes(msw), memoryRange, accessLevel);
		}

		/// <summary>
		/// Keyed by MSW part number and read only when a node's task is first created, so it must
		/// be set before the Add calls for those nodes.
		/// </summary>
		public IDictionary<string, LevelSecurityData> SecurityData { get; set; }

		private ReadNodeDataTask CreateOrGetNodeTask(Tea2PlusNode node)
		{
			ReadNodeDataTask readNodeDataTask = FindTask(node);
			if (readNodeDataTask == null)
			{
				// A new per-node task inherits this set's priority, abort flags, fingerprint,
				// range option, command control and read timing.
				readNodeDataTask = new ReadNodeDataTask(appLayer, sa, node, GetSecurities(node), base.Priority, abortOnError, abortOnAdapterError, fingerprint, optimizeRanges, commandControl, specificTimingForRead);
				AddTaskSortedByNodeId(readNodeDataTask);
			}
			return readNodeDataTask;
		}

		private void AddTaskSortedByNodeId(ReadNodeDataTask newTask)
		{
			// The insert index is the count of leading tasks with an address not above the new
			// one, e.g. existing 0x10, 0x20, 0x30 and new 0x25 gives index 2; an equal address
			// goes after the existing task.
			int insertIndex = 0;
			foreach (ReadNodeDataTask existingTask in from s in TasksOfType<Shield<ReadNodeDataTask>>()
											  select s.Shielded)
			{
				if (existingTask.Node.Id.PhysicalAddress > newTask.Node.Id.PhysicalAddress)
				{
					break;
				}
				insertIndex++;
			}
			Insert(insertIndex, new Shield<ReadNodeDataTask>(newTask));
		}

		private LevelSecurityData GetSecurities(Tea2PlusNode node)
		{
			LevelSecurityData value;
			// Returns null when no security data is set, the node has no part number, or the part
			// number has no entry.
			return ((SecurityData != null) && (node.MswPartnumber != null) && SecurityData.TryGetValue(node.MswPartnumber, out value)) ? value : null;
		}

		private void AddDataIdentifier(Tea2PlusNode node, ushort did, int size, byte accessLevel)
		{
			CreateOrGetNodeTask(node).AddDataIdentifier(did, size, accessLevel);
		}

		private void AddDataIdentifier(List<Tea2PlusNode> nodes, ushort did, int size, byte accessLevel)
		{
			foreach (Tea2PlusNode node in nodes)
			{
				CreateOrGetNodeTask(node).AddDataIdentifier(did, size, accessLevel);
			}
		}

		private void AddRange(Tea2PlusNode node, Tea2PlusMemoryRange memoryRange, byte accessLevel)
		{
			CreateOrGetNodeTask(node).AddMemoryRange(memoryRange, accessLevel);
		}

		private void AddRange(List<Tea2PlusNode> nodes, Tea2PlusMemoryRange memoryRange, byte accessLevel)
		{
			foreach (Tea2PlusNode node in nodes)
			{
				CreateOrGetNodeTask(node).AddMemoryRange(memoryRange, accessLevel);
			}
		}

		private List<Tea2PlusNode> FindNodes(string msw)
		{
			// Only the text before the first underscore is matched, e.g. "X1_A" looks up nodes
			// with part number "X1"; a name without an underscore is used whole.
			string mswPrefix = msw;
			if (msw.Contains('_'))
			{
				mswPrefix = msw.Split(new char[1] { '_' })[0];
			}
			return (from n in from node in vehicle.Nodes
									where node.MswPartnumber != null && node.MswPartnumber.Equals(mswPrefix)
									select node
							select n as Tea2PlusNode).ToList();
		}

		private Tea2PlusNode FindNode(ushort physicalAddress)
		{
			return (from node in vehicle.Nodes.Cast<Tea2PlusNode>()
					where node.Id.PhysicalAddress.Equals(physicalAddress)
					select node).Single();
		}

		private ReadNodeDataTask FindTask(Tea2PlusNode node)
		{
			// SingleOrDefault throws if two children share a node, and the cast assumes every
			// entry is a Shield<ReadNodeDataTask>.
			if (!(Tasks.SingleOrDefault((ITask task) => ((Shield<ReadNodeDataTask>)task).Shielded.Node.Equals(node)) is Shield<ReadNodeDataTask> shield))
			{
				return null;
			}
			return shield.Shielded;
		}

		private void InitMonitoring()
		{
			string measurementName = "ReadDataTask";
			// Two new points and one new measurement are appended after TimeMonitor's current
			// counts, e.g. 5 points and 2 measurements give Start 5, End 6, Duration 2.
			int firstPoint = TimeMonitor.NoOfPoints;
			int addedPoints = 0;
			measurement.Start = firstPoint + addedPoints++;
			measurement.End = firstPoint + addedPoints++;
			int firstMeasurement = TimeMonitor.NoOfMeasurements;
			int addedMeasurements = 0;
			measurement.Duration = firstMeasurement + addedMeasurements++;
			TimeMonitor.Extend(addedPoints, addedMeasurements);
			TimeMonitor.SetName(measurement.Duration, measurementName, measurement.Start, measurement.End);
			endReported = false;
		}
	}
	internal class ReadDataToNodeTask : SequentialTaskSet
	{
		private static PrivateLog log = new PrivateLog(typeof(ReadDataToNodeTask));

		private readonly IDiagnosticServices appLayer;

		private readonly ushort sa;

		private readonly List<ushort> dids;

		private readonly Shield<ReadDataByIdentifierTask> firstTask;
		private readonly INodeNameCaptionSource nodeNameCaptionSource;
		private IComponentCaptionDataSource componentCaptionSource;
		public Tea2PlusNode Node { get; }
		/// <summary>
		/// Becomes true when any read completes or returns a negative response; other failures
		/// leave it false.
		/// </summary>
		public bool HasNodeResponded { get; private set; }
		/// <summary>
		/// Raised from OnCompletion, which is reached only through ProcessTea2PlusResults or
		/// ProcessGenericResults.
		/// </summary>
		public event Action<ITask>? CompletionEvent;
		public ReadDataToNodeTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, List<ushort> dids, INodeNameCaptionSource nodeNameCaptionSource, IComponentCaptionDataSource? componentCaptionSource, int priority)
			: base(priority)
		{
			Node = node;
			HasNodeResponded = false;
			this.dids = dids;
			this.appLayer = appLayer;
			this.sa = sa;
			this.nodeNameCaptionSource = nodeNameCaptionSource;
			this.componentCaptionSource = componentCaptionSource;
			// The hardware number read is queued in the constructor, ahead of the Cliff, so
			// ContinueAfterFirstTask can process its outcome.
			firstTask = AddFirstDidTask();
			Add(new Cliff(this, ContinueAfterFirstTask));
		}

		private void ContinueAfterFirstTask()
		{
			// The first answer is stored without the Tea2Plus check, before Node.IsTea2PlusEcu is
			// read just below.
			ProcessResult(firstTask, checkTea2Plus: false);
			// With no DIDs requested and no SubHW component to caption, no further task is queued
			// and CompletionEvent is not raised on this path.
			if (dids.Count != 0 || IsAnyHardwareComponentNeedingCaption)
			{
				if (Node.IsTea2PlusEcu)
				{
					AddTea2PlusDidsTasks();
				}
				else
				{
					AddGenericDidsTasks();
				}
			}
		}

		public bool IsAnyHardwareComponentNeedingCaption
		{
			get
			{
				if (componentCaptionSource != null && Node.Identification.HardwareComponents is Tea2PlusHardwareComponents tea2PlusHardwareComponents)
				{
					// True only with a caption source, Tea2PlusHardwareComponents, and at least
					// one component whose ModuleType is SubHW.
					return tea2PlusHardwareComponents.Components.Any((HardwareComponent c) => c.ModuleType == ModuleType.SubHW);
				}
				return false;
			}
		}

		private bool FailedAndShallQuit(Shield<ReadDataByIdentifierTask> task)
		{
			return false;
		}

		private Shield<ReadDataByIdentifierTask> AddDidTask(ushort did)
		{
			return AddDidTask(new ushort[] { did });
		}

		private Shield<ReadDataByIdentifierTask> AddDidTask(IEnumerable<ushort> dids)
		{
			// Every read uses physical addressing to this node and shares this set's TimeMonitor.
			Shield<ReadDataByIdentifierTask> shield = new Shield<ReadDataByIdentifierTask>(new ReadDataByIdentifierTask(appLayer, sa, Node.Id.PhysicalAddress, TAType.Physical, dids, base.Priority)
			{
				TimeMonitor = TimeMonitor
			});
			Add(shield);
			return shield;
		}

		private Shield<ReadDataByIdentifierTask> AddFirstDidTask()
		{
			return AddDidTask((ushort)DataIdentifier.vehicleManufacturerECUHardwareNumber);
		}

		private void ProcessSecondResults(bool checkTea2Plus)
		{
			// Processes every DID read task except the hardware number read, in the order they
			// were queued.
			foreach (Shield<ReadDataByIdentifierTask> didTask in TasksOfType<Shield<ReadDataByIdentifierTask>>().Where((Shield<ReadDataByIdentifierTask> t) => t != firstTask))
			{
				ProcessResult(didTask, checkTea2Plus);
			}
		}

		private void ProcessTea2PlusResults()
		{
			ProcessSecondResults(checkTea2Plus: true);
			bool captionTasksAdded = false;
			// A node-name caption is only requested when a name was identified, while a component
			// caption task is added whenever a source exists.
			if (nodeNameCaptionSource != null && Node.Identification.NodeName != null)
			{
				NodeNameCaptionTask nodeNameCaptionTask = new NodeNameCaptionTask(nodeNameCaptionSource, base.Priority)
				{
					TimeMonitor = TimeMonitor
				};
				nodeNameCaptionTask.Add(Node.identification);
				Add(nodeNameCaptionTask);
				captionTasksAdded = true;
			}
			if (componentCaptionSource != null)
			{
				ComponentCaptionTask componentCaptionTask = new ComponentCaptionTask(componentCaptionSource, Node.identification, base.Priority)
				{
					TimeMonitor = TimeMonitor
				};
				Add(componentCaptionTask);
				captionTasksAdded = true;
			}
			// With caption tasks queued, completion waits for a Cliff after them; otherwise it is
			// raised at once.
			if (captionTasksAdded)
			{
				Add(new Cliff(this, OnCompletion));
			}
			else
			{
				OnCompletion();
			}
		}

		private void OnCompletion()
		{
			this.CompletionEvent?.Invoke(this);
		}

		private void ProcessGenericResults()
		{
			ProcessSecondResults(checkTea2Plus: false);
			OnCompletion();
		}

		private void QuitIfSevereError(Shield<ReadDataByIdentifierTask> shield)
		{
			if (FailedAndShallQuit(shield))
			{
				Node.Identification.Exceptions.Add(shield.Exception);
				shield.Unshield();
			}
		}

		private void ProcessResult(Shield<ReadDataByIdentifierTask> shield, bool checkTea2Plus)
		{
			// Wraps the node's identification, and AddData returns the DIDs it recognized in the
			// data record.
			VehicleAndEcuIdentification vehicleAndEcuIdentification = new VehicleAndEcuIdentification(Node.identification)
			{
				CheckTea2Plus = checkTea2Plus
			};
			ReadDataByIdentifierTask shielded = shield.Shielded;
			if (shielded.State == TaskState.Completed)
			{
				HasNodeResponded = true;
				if (shielded.SinglePositiveConfirm.DataRecord != null)
				{
					List<DataIdentifier> identifiedDids = vehicleAndEcuIdentification.AddData(shielded.SinglePositiveConfirm.DataRecord);
					AddNodeIdentificationExceptions(shielded, identifiedDids);
				}
				return;
			}
			Exception exception = shielded.Exception;
			// A negative response counts as a node answer and is wrapped with the DID list, e.g.
			// DIDs 0x0102 and 0x0304 format as " 0x0102, 0x0304"; any other exception is stored
			// unchanged.
			if (shielded.Exception is Iso14229NegativeResponseException ex)
			{
				HasNodeResponded = true;
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < shielded.RequestParameters.DataIdentifier.Count(); i++)
				{
					stringBuilder.AppendFormat(" 0x{0:x4}", shielded.RequestParameters.DataIdentifier[i]);
					if (i < shielded.RequestParameters.DataIdentifier.Count() - 1)
					{
						stringBuilder.Append(',');
					}
				}
				exception = new ReadDataByIdentifierException(shielded.RequestParameters.DataIdentifier, (NegativeResponseCode)ex.Nrc, string.Format("Negative response received from node {0} when trying to read data identifier(s) {1}", Node.Id, stringBuilder), ex);
			}
			Node.Identification.Exceptions.Add(exception);
		}

		private void AddNodeIdentificationExceptions(ReadDataByIdentifierTask task, List<DataIdentifier> identifiedDids)
		{
			// Each requested DID missing from the recognized list is logged and recorded as a
			// separate exception.
			foreach (ushort did in task.Dids)
			{
				if (!identifiedDids.Contains((DataIdentifier)did))
				{
					Exception exception = log.Error(new ReadDataByIdentifierDidNotInResponseException(task.Dids, did));
					Node.Identification.Exceptions.Add(exception);
				}
			}
		}

		private void AddTea2PlusDidsTasks()
		{
			// Read order is application software ID alone, application data ID alone, the
			// remaining DIDs in one request, then build ID alone, e.g. {buildId, X, appSw} runs
			// appSw, [X], buildId; Remove drops only the first copy of each.
			List<ushort> batchDids = new List<ushort>();
			batchDids.AddRange(dids);
			bool readBuildIdLast = false;
			if (batchDids.Contains((ushort)DataIdentifier.buildId))
			{
				batchDids.Remove((ushort)DataIdentifier.buildId);
				readBuildIdLast = true;
			}
			if (batchDids.Contains((ushort)DataIdentifier.applicationSoftwareIdentification))
			{
				batchDids.Remove((ushort)DataIdentifier.applicationSoftwareIdentification);
				AddDidTaskWithCheckForQuit((ushort)DataIdentifier.applicationSoftwareIdentification);
			}
			if (batchDids.Contains((ushort)DataIdentifier.applicationDataIdentification))
			{
				batchDids.Remove((ushort)DataIdentifier.applicationDataIdentification);
				AddDidTaskWithCheckForQuit((ushort)DataIdentifier.applicationDataIdentification);
			}
			if (batchDids.Count > 0)
			{
				AddDidTaskWithCheckForQuit(batchDids.ToArray());
			}
			if (readBuildIdLast)
			{
				AddDidTaskWithCheckForQuit((ushort)DataIdentifier.buildId);
			}
			Add(new Cliff(this, ProcessTea2PlusResults));
		}

		private void AddDidTaskWithCheckForQuit(ushort did)
		{
			AddDidTaskWithCheckForQuit(new ushort[] { did });
		}

		private void AddDidTaskWithCheckForQuit(IEnumerable<ushort> dids)
		{
			Shield<ReadDataByIdentifierTask> shield = AddDidTask(dids);
			Add(new Cliff<Shield<ReadDataByIdentifierTask>>(shield, QuitIfSevereError));
		}

		private void AddGenericDidsTasks()
		{
			// Non-Tea2Plus nodes only read these three DIDs, one request each in the order given;
			// any other requested DID is not read.
			foreach (ushort did in dids.Where((ushort d) => d == (ushort)DataIdentifier.applicationSoftwareIdentification || d == (ushort)DataIdentifier.applicationDataIdentification || d == (ushort)DataIdentifier.VIN))
			{
				Shield<ReadDataByIdentifierTask> didTask = AddDidTask(did);
				Add(new Cliff<Shield<ReadDataByIdentifierTask>>(didTask, QuitIfSevereError));
			}
			Add(new Cliff(this, ProcessGenericResults));
		}
	}
}
