/*
 * Polls one node for a set of parameter values over and over until stopped, and records each
 * reading in that parameter's history. The constructor may queue a security-data task, then queues
 * a Cliff that calls ResetReadDataTask. Each call to ResetReadDataTask builds one iteration: a
 * configured ReadDataTask, a Cliff that hands its result to HandleReadDataTaskResult, a Sleeper
 * for the interval, and another Cliff that calls ResetReadDataTask again. Value changes collect in
 * progressItems until PopProgressItems drains them. Stop does not halt tasks directly; it makes
 * State report Completed.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;
using IParameter = Torronix.ApciPlus.Architecture.Entities.IParameter;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	class ParameterMonitoringTask : SequentialTaskSet
	{
		private readonly Lock syncObject = new();
		/// <summary>
		/// Latest unconsumed change per parameter; a later change for the same parameter overwrites
		/// an earlier one that has not been popped.
		/// </summary>
		private readonly Dictionary<IParameter, MonitorSample> progressItems = [];
		/// <summary>
		/// Tasks of the running iteration only, so they can be removed as a group once the next
		/// iteration has been queued.
		/// </summary>
		private List<ITask> currentIteration = [];
		private readonly IList<ParameterHistory> histories;
		private readonly IDiagnosticServices appLayer;
		private bool isStopOrdered;
		private readonly TimingParameters? specificTimingForRead;
		private ReadDataTask? readDataTask;
		private readonly SecurityDataTask? securityDataTask;
		private readonly ushort sa;
		private readonly INode node;
		private readonly Fingerprint fingerprint;
		private readonly int priority;
		private readonly ulong monitoringIntervallΜs;

		internal ParameterMonitoringTask(IDiagnosticServices appLayer, ushort sa, IList<ParameterHistory> histories,
			INode node, ISecuritySource? securitySource, Fingerprint fingerprint, ulong monitoringIntervall, TimingParameters? specificTimingForRead, int priority) : base(priority)
		{
			//Overwrite priority with one set from higher up - in order to handle specific behavior for Tasks that should run with a high priority
			this.histories = histories;
			this.appLayer = appLayer;
			this.specificTimingForRead = specificTimingForRead;
			this.sa = sa;
			this.node = node;
			this.fingerprint = fingerprint;
			this.priority = priority;
			// The interval is given in milliseconds and stored in microseconds for the Sleeper, e.g.
			// 2000 becomes 2000000.
			monitoringIntervallΜs = monitoringIntervall * 1000;

			//Vehicle inneheåller noder - en nod är en PhysicalAddress. Med hjälp av en sån kan man läsa via UDS.
			IVehicle? vehicle = ToVehicle(node);
			// The security task is added with Add rather than AddIterationTask, so it belongs to
			// no iteration and is never removed. Without a security source, reads get null
			// security data.
			if (securitySource != null)
			{
				securityDataTask = new SecurityDataTask(securitySource, vehicle, priority);
				Add(securityDataTask);
			}
			// The first iteration holds only this Cliff, so the first ReadDataTask is built when
			// the sequence reaches it, after any security task.
			AddIterationTask(new Cliff(this, ResetReadDataTask));
			ProgressTracker = new BinaryProgressTracker();
		}

		private void AddIterationTask(ITask task)
		{
			Add(task);
			currentIteration.Add(task);
		}

		/// <summary>
		/// Hands back the current iteration list and starts an empty one, so tasks added after this
		/// call belong to the next iteration.
		/// </summary>
		private IEnumerable<ITask> ResetIteration()
		{
			List<ITask> old = currentIteration;
			currentIteration = [];
			return old;
		}

		private void RemoveTasks(IEnumerable<ITask> tasks)
		{
			Remove(tasks);
		}

		/// <summary>
		/// The old iteration, which includes the Cliff that called this method, is captured first
		/// and removed only at the end, after the four new tasks have been appended. The final
		/// Cliff points back here, so the loop continues until State reports Completed.
		/// </summary>
		private void ResetReadDataTask()
		{
			IEnumerable<ITask> oldTasks = ResetIteration();
			readDataTask = new ReadDataTask(appLayer, sa, ToVehicle(node),
				priority, abortOnError: false, abortOnAdapterError: false, fingerprint: fingerprint, optimizeRanges: false,
				commandControl: null, specificTimingForRead: specificTimingForRead);
			// Fills the new read with ranges and identifiers before it is added to the sequence.
			InitiateReadingOfValues();
			AddIterationTask(readDataTask);
			AddIterationTask(new Cliff<ReadDataTask>(readDataTask, HandleReadDataTaskResult));
			AddIterationTask(new Sleeper(monitoringIntervallΜs, priority));
			AddIterationTask(new Cliff(this, ResetReadDataTask));
			RemoveTasks(oldTasks);
		}

		/// <summary>
		/// Only the first node's entry in the result is used, since each read targets the single
		/// node wrapped by ToVehicle. A null or empty result changes nothing.
		/// </summary>
		private void HandleReadDataTaskResult(ReadDataTask task)
		{
			IDictionary<Tea2PlusNode, ReadNodeDataResult>? result = task.GetResult();
			if (result != null && result.Count > 0)
			{
				ReadNodeDataResult singleResult = result.First().Value;
				Dictionary<ushort, byte[]> valuesForDataIdentifiers = singleResult.DataIdentifierResult.Results;
				IList<Exception> exceptionsForDataIdentifiers = singleResult.DataIdentifierResult.Errors;
				Dictionary<Tea2PlusMemoryRange, byte[]> valuesForMemoryRanges = singleResult.MemoryRangeResult.Results;
				IList<Exception> exceptionsForMemoryRanges = singleResult.MemoryRangeResult.Errors;

				// Histories are split by each parameter's current read access type, so one history
				// is matched only against the kind of result it can come from.
				List<ParameterHistory> remainingHistories = histories
					.Where(h => ((Tea2PlusParameter)h.Parameter).ParameterBinding.CurrentReadAccessType == ParameterAccessType.DIDParameter)
					.ToList();
				List<ParameterHistory> remainingMemoryRangeHistories = histories
					.Where(h => ((Tea2PlusParameter)h.Parameter).ParameterBinding.CurrentReadAccessType == ParameterAccessType.AddressParameter)
					.ToList();

				// Error samples are handled only when at least one DID or memory-range error came
				// back. In that case the codes that did get a value are collected so the others
				// can be matched to errors.
				bool logHistories = exceptionsForDataIdentifiers.Count + exceptionsForMemoryRanges.Count > 0;
				List<string> parametersWithValues = [];

				DateTime sampleTime = DateTime.Now;
				// One DID can feed several parameters, so every history bound to pair.Key gets a
				// sample.
				foreach (KeyValuePair<ushort, byte[]> pair in valuesForDataIdentifiers)
				{
					foreach (ParameterHistory history in remainingHistories.Where(h => ((Tea2PlusParameter)h.Parameter).ParameterBinding.GetDIDBinding()!.DataIdentifier == pair.Key))
					{
						//NOTE: This clone is pretty much a workaround and is not really what we want, but...
						//if we don't clone when using DIDs
						//the values in ParameterHistory.History will be overwritten for each new parameter value received.
						//
						//This code has probably been implemented to ensure encoding settings etc set during control usage. Although this might apply for the same use case 
						//we clone... it's still a workaround

						Tea2PlusValueRecord cloneWithObservableSettings = (Tea2PlusValueRecord)history.Parameter.Value.Clone();
						cloneWithObservableSettings.SetData(pair.Value, ((Tea2PlusParameter)history.Parameter).ParameterBinding.GetDIDBinding()!.IsBigEndian);
						// AddSample returning true means the value changed, and only then is the
						// change queued for progress. A newer change replaces a queued one for the
						// same parameter that has not been popped yet.
						if (history.AddSample(cloneWithObservableSettings, sampleTime))
						{
							progressItems[history.Parameter] = history.LatestChange!;
						}

						if (logHistories)
						{
							parametersWithValues.Add(history.Parameter.Id.Code!);
						}
					}
				}

				foreach (KeyValuePair<Tea2PlusMemoryRange, byte[]> pair in valuesForMemoryRanges)
				{
					// Histories are matched on the start address only. GetNodeValue then fetches
					// bytes for the binding's own range, and when it returns null the parameter
					// gets no value and is not marked as having one.
					foreach (ParameterHistory h in remainingMemoryRangeHistories.Where(h => ((Tea2PlusParameter)h.Parameter).ParameterBinding.GetAddressBinding()!.MemoryRange.MemoryAddress.Equals(pair.Key.MemoryAddress)).ToList())
					{
						IAddressParameterBinding binding = ((Tea2PlusParameter)h.Parameter).ParameterBinding.GetAddressBinding()!;
						Tea2PlusValueRecord clone = (Tea2PlusValueRecord)h.Parameter.Value.Clone();
						byte[]? nodeValue = ParameterBuilder.GetNodeValue(valuesForMemoryRanges, (Tea2PlusMemoryRange)binding.MemoryRange);
						if (nodeValue != null)
						{
							clone.SetData(nodeValue, binding.IsBigEndian);
							if (h.AddSample(clone, sampleTime))
							{
								progressItems[h.Parameter] = h.LatestChange!;
							}

							if (logHistories)
							{
								parametersWithValues.Add(h.Parameter.Id.Code!);
							}
						}
					}
				}

				if (logHistories)
				{
					// Example: DID parameters A and B, where A returned bytes and B's identifier
					// came back as an error. Only A was added above, so B remains here and gets
					// the exception as its sample.
					List<Tea2PlusParameter> remainingParameters = histories.Where(h => !parametersWithValues.Contains(h.Parameter.Id.Code!)).Select(h => (Tea2PlusParameter)h.Parameter).ToList();

					if (remainingParameters.Count > 0)
					{
						foreach (Tea2PlusParameter parameter in remainingParameters)
						{
							if (parameter.ParameterBinding.CurrentReadAccessType == ParameterAccessType.DIDParameter)
							{
								IDIDParameterBinding? didBinding;
								if ((didBinding = parameter.ParameterBinding.GetDIDBinding()) != null)
								{
									Exception? exceptionForDid = ParameterBuilder.GetExceptionForDid(exceptionsForDataIdentifiers, didBinding.DataIdentifier);
									if (exceptionForDid != null)
									{
										// SingleOrDefault throws if two histories share one
										// parameter code.
										ParameterHistory? relevantHistory = remainingHistories.SingleOrDefault(h => h.Parameter.Id.Code == parameter.Id.Code);
										if (relevantHistory != null)
										{
											if (relevantHistory.AddSample(exceptionForDid, sampleTime))
											{
												progressItems[relevantHistory.Parameter] = relevantHistory.LatestChange!;
											}
										}
									}
								}
							}
							else
							{
								IAddressParameterBinding? addressBinding;
								if ((addressBinding = parameter.ParameterBinding.GetAddressBinding()) != null)
								{
									Exception? exceptionForMemoryRange = ParameterBuilder.GetExceptionForMemoryRange(exceptionsForMemoryRanges, (Tea2PlusMemoryRange)addressBinding.MemoryRange);
									if (exceptionForMemoryRange != null)
									{
										ParameterHistory? relevantHistory = remainingMemoryRangeHistories.SingleOrDefault(h => h.Parameter.Id.Code == parameter.Id.Code);
										if (relevantHistory != null)
										{
											if (relevantHistory.AddSample(exceptionForMemoryRange, sampleTime))
											{
												progressItems[relevantHistory.Parameter] = relevantHistory.LatestChange!;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		private IDictionary<string, LevelSecurityData>? GetSecurityResult()
		{
			return securityDataTask?.GetResult();
		}

		private void InitiateReadingOfValues()
		{
			// Holds the same lock that Stop takes.
			using (syncObject.EnterScope())
			{
				// Takes whatever the security task has produced so far, or null when there is no
				// security task.
				readDataTask!.SecurityData = GetSecurityResult();
				List<IParameterBinding> bindings = histories.Select(h => ((Tea2PlusParameter)h.Parameter).ParameterBinding).ToList();
				// ToDictionary throws if two histories carry the same parameter code.
				Dictionary<string, Tea2PlusParameter>? localParameterCache = histories.Select(h => (Tea2PlusParameter)h.Parameter).ToDictionary(k => k.Id.Code!, v => v);
				foreach (IParameterBinding binding in bindings)
				{
					if (binding.CurrentReadAccessType == ParameterAccessType.AddressParameter)
					{
						IAddressParameterBinding? addressBinding = binding.GetAddressBinding()!;
						Tea2PlusMemoryRange memoryRange = Tea2PlusMemoryRange.GetTea2PlusMemoryRange(addressBinding.MemoryRange);
						readDataTask.AddRange(GetPhysicalAddress(), memoryRange, addressBinding.AccessLevel);
					}
					else
					{
						IDIDParameterBinding didBinding = binding.GetDIDBinding()!;
						// The DID read length comes from the parameter's current value record,
						// which must be a Tea2PlusValueRecord.
						Tea2PlusValueRecord? valueRecord = localParameterCache[binding.ParameterCode].Value as Tea2PlusValueRecord;
						readDataTask.AddDataIdentifier(GetPhysicalAddress(), didBinding.DataIdentifier, valueRecord!.DataSize, didBinding.ReadAccessLevel);
					}
				}
			}
		}

		private ushort GetPhysicalAddress()
		{
			return ((Tea2PlusNode)node).Id.PhysicalAddress;
		}

		/// <summary>
		/// Returns a copy of the pending changes and clears them, so each change is reported once.
		/// Returns null when nothing changed since the last call.
		/// </summary>
		public override object? PopProgressItems()
		{
			if (progressItems != null && progressItems.Count > 0)
			{
				Dictionary<IParameter, MonitorSample> items = [];
				foreach (KeyValuePair<IParameter, MonitorSample> item in progressItems)
				{
					items.Add(item.Key, item.Value);
				}
				progressItems.Clear();
				return items;
			}
			return null;
		}

		public override Progress GetProgress()
		{
			return new Progress((int)GetProgressBasisPoints());
		}

		private static IVehicle? ToVehicle(INode? node)
		{
			return node != null ? new Vehicle { Nodes = { node } } : null;
		}

		/// <summary>
		/// Throws the first recorded exception when failed. Returns null until Completed, which
		/// includes the moment Stop is called.
		/// </summary>
		public ParameterMonitoringResult? GetResult()
		{
			if (State == TaskState.Failed)
			{
				Exception? exception = GetFirstException();
				AssertNotNull(exception);
				throw exception;
			}
			return State != TaskState.Completed ? null : new ParameterMonitoringResult(histories);
		}

		public void Stop()
		{
			using (syncObject.EnterScope())
			{
				isStopOrdered = true;
			}
		}

		public override TaskState State
		{
			get
			{
				// Once Stop has been called, the state is Completed whatever the child tasks
				// report.
				return isStopOrdered ? TaskState.Completed : EvaluateState();
			}
		}
	}
}
