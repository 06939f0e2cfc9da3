/*
 * Discovers nodes (MIDs) on a connection and can add MID captions, subassembly part numbers and
 * part-number captions to them. Tea2NodeRequest is a facade: its public properties store their
 * values on a private Executable, and ExecuteAsync validates that configuration, wraps the
 * caller's progress, logs the call and hands off to the Executor built around the Executable. The
 * Executable works on a thread-pool task. It reads either one filtered MID or all MIDs, then runs
 * the caption and subassembly stages in a fixed order, checking cancellation between stages. Read
 * failures inside those stages are added to each node's Identification.Exceptions, so one failure
 * does not stop the whole run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using System.Text;
using Torronix.ApciPlus.Tea2.Entities;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2.DataSource;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2
{
	/// <summary>
	/// Settings are checked only when ExecuteAsync is called, so they can be set in any order
	/// before then.
	/// </summary>
	public class Tea2NodeRequest : ICommand
	{
		/// <summary>
		/// Both objects are created together in Initialize, and the executor wraps the executable.
		/// </summary>
		private Executor<INodeResults, List<INode>> executor;
		private Executable executable;

		/// <summary>
		/// The class log records fatal validation errors, and the shared "API" log traces call
		/// starts and completions.
		/// </summary>
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2NodeRequest)));
		private static readonly BothLogs ApiLog = new BothLogs(new DoubleLog("API"));
		/// <summary>
		/// These timeouts reach only GetAllMids, so they have no effect when a Filter selects a
		/// single MID.
		/// </summary>
		public NodeRequestCustomTimeouts CustomDetectionTimeouts 
		{
			get { return executable.customDetectionTimeout; }	
			set { executable.customDetectionTimeout = value; }
		}

		/// <summary>
		/// When this is set, its comProps replaces the connection's timing for every subassembly
		/// and subCSW read (see SubAssemblyTiming).
		/// </summary>
		public SaeJ1587Timing CustomSubAssemblyTiming
		{
			get { return executable.customSubAssemblyTiming; }
			set { executable.customSubAssemblyTiming = value; }
		}

		/// <summary>
		/// These MIDs are passed only to GetAllMids and are ignored on the filtered path.
		/// </summary>
		public byte[]
			MidsToExclude
		{
			get { return executable.midsToExclude; }
			set { executable.midsToExclude = value; }
		}

		/// <summary>
		/// The connection stays null here, so Connection must be set before ExecuteAsync or
		/// validation throws.
		/// </summary>
		public Tea2NodeRequest()
		{
			Initialize(null);
		}

		public Tea2NodeRequest(IConnection connection)
		{
			Initialize(connection);
		}

		/// <summary>
		/// The caption data sources are found in this list by type on each access, so adding one
		/// later is enough to pass validation.
		/// </summary>
		public IList<IDataSource> DataSources { get => executable.DataSources; }

		public IPartnumberCaptionDataSource PartnumberCaptionDataSource { get => executable.PartnumberCaptionDataSource; }
		public IMidCaptionDataSource MidCaptionDataSource { get => executable.MidCaptionDataSource; }

		/// <summary>
		/// Builds one line from the action, filter, flags, product id and every data source
		/// description, and sends it through TryLog.
		/// </summary>
		private void ApiLogStart(string action)
		{
			StringBuilder sb = new StringBuilder();
			foreach (var d in DataSources)
			{
				sb.Append(d.GetDescription());
				sb.Append("; ");
			}

			string logtext = string.Format("Tea2NodeRequest.{0}, Filter = {1}, Properties = {2}, ProductId = {3}, DataSources =[{4}]",
				action, ApiLogger.MaybeNull(executable.Filter), (object)executable.Properties.Flags, (object)executable.Properties.ProductId, (object)sb.ToString());

			BothLogs.TryLog(() => ApiLog.API(logtext));
		}


		/******************************************************************************/
		/*                              public methods                                */
		/******************************************************************************/
		#region Public Methods
		public IConnection Connection
		{
			get => executable.connection;
			set => executable.connection = value;
		}

		/// <summary>
		/// Validation and logging run synchronously, so a bad configuration throws from this call
		/// instead of faulting the returned task; the exception is logged to the API log and
		/// rethrown.
		/// </summary>
		public Task<INodeResults> ExecuteAsync(IProgress<NodeRequestProgress> progress, CancellationToken cancellationToken)
		{
			try
			{
				ValidateCommand();
                var adapter = new ProgressAdapter<NodeRequestProgress>(progress, ProgressMapper);

				ApiLogStart("ExecuteAsync");
				return executor.RunAsync(cancellationToken, adapter);
			}
			catch (Exception exception)
			{
				BothLogs.TryLog(() => ApiLog.API("Tea2NodeRequest.ExecuteAsync: Exception:{0}", exception));
				throw;
			}
		}

		public Task<INodeResults> ExecuteAsync(IProgress<NodeRequestProgress> progress) => ExecuteAsync(progress, default);

		public Task<INodeResults> ExecuteAsync(CancellationToken cancellationToken) => ExecuteAsync(null, cancellationToken);

		public Task<INodeResults> ExecuteAsync() => ExecuteAsync(null, default);

		/// <summary>
		/// The custom data is a NodeResults only in the final 100% report; the earlier reports pass
		/// null, so their node list is null.
		/// </summary>
		private static NodeRequestProgress ProgressMapper((Progress progress, object customData) touple)
		{
			var progress = touple.progress;
			var nodeResults = touple.customData as NodeResults;

            return new NodeRequestProgress(nodeResults?.ToList<INode>(), progress.Percentage);
        }

        /// <summary>
        /// Validation needed to ensure that connection, filter and caption data sources are correct.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if there is missing data.</exception>
        private void ValidateCommand()
		{
            if (executable.connection == null)
            {
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            }

			// Validate filter
            if (executable.Filter != null && executable.Filter is not MidFilter)
			{
				throw log.Fatal(new InvalidOperationException("Filter is not of type MidFilter."));
			}

			// Validate NodeProperties
            if (executable.Properties.Flags.HasFlag(NodeProperties.PartCaptions) && PartnumberCaptionDataSource == null)
            {
                throw log.Fatal(new InvalidOperationException("No partnumber caption data source defined."));
            }

            if (executable.Properties.Flags.HasFlag(NodeProperties.MidCaption) && MidCaptionDataSource == null)
            {
                throw log.Fatal(new InvalidOperationException("No mid caption data source defined."));
            }
		}

		public int Priority { get; set; }
        #endregion
        /// <summary>
        /// The executable has to exist before the executor, because the executor is built around
        /// it; a null connection is allowed here.
        /// </summary>
        void Initialize(IConnection connection)
		{
            executable = new();
            executor = new Executor<INodeResults, List<INode>>(executable);
			executable.connection = connection;
        }

		public INodeRequestProperties Properties
		{
			get => executable.Properties;
			set
			{
				// Only the concrete NodeRequestProperties type can be stored, because the
				// Executable reads its Flags, ProductId and SubAssemblyTypes directly.
				if (value is NodeRequestProperties v)
				{
					executable.Properties = v;
				}
				else
				{
					throw new ArgumentException($"Type {value.GetType()} is not valid for properties.");
                }
			}
		}

		/// <summary>
		/// Any filter can be stored, but only null or a MidFilter passes ValidateCommand.
		/// </summary>
		public INodeRequestFilter Filter { 
			get => executable.Filter;
            set => executable.Filter = value;
        }

            /// <summary>
            /// Holds all state for a run; comProps is recomputed at the start of each ExecuteAsync.
            /// </summary>
            private sealed class Executable : IExecutable<INodeResults, List<INode>>
            {
                public Executor<INodeResults, List<INode>> executor;
                public IConnection connection;
				public IList<IDataSource> DataSources = new List<IDataSource>();
				public INodeRequestFilter Filter { get; set; }

				ComProps comProps;

                internal NodeRequestCustomTimeouts customDetectionTimeout;
				internal byte[] midsToExclude;
				internal SaeJ1587Timing customSubAssemblyTiming;

				public Task<INodeResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
                {
                    return Task.Run<INodeResults>(() =>
                    {
						Exception exception = null;
						NodeResults results = null;
                        try
                        {
                            // Uses the SAE J1587 timing from the connection settings when present,
                            // and the default timing otherwise; this must run first because every
                            // read below uses comProps.
                            comProps = connection.Settings.CommunicationSettings is SaeJ1587Settings sae ? sae.TimingSettings.comProps : SaeJ1587Timing.Default.comProps;
                            cancellationToken.ThrowIfCancellationRequested();
							// Progress is reported only when the caller's progress is a
							// ProgressAdapter<NodeRequestProgress>; any other progress object gets
							// no reports.
							var adapter = progress as ProgressAdapter<NodeRequestProgress>;

							adapter?.Report((new Progress(1), null));

                            // A read method returns null when no APCI service exists for the
                            // connection; that null becomes an empty result, so the later stages
                            // iterate nothing.
                            results = (Filter != null
                                ? ReadMidWithFilter()
                                : ReadMids()) ?? new NodeResults(new List<Tea2Node>());

							cancellationToken.ThrowIfCancellationRequested();

							// The stages report 80, 85 and 90 percent before they run. Part
							// captions come last because they caption the components that the
							// subassembly stage adds.
							if (Properties.Flags.HasFlag(NodeProperties.MidCaption))
							{
								adapter?.Report((new Progress(80), null));
                                GetMidCaptions(results);
							}

							cancellationToken.ThrowIfCancellationRequested();
							if (Properties.Flags.HasFlag(NodeProperties.SubAssemblies))
							{
								adapter?.Report((new Progress(85), null));
                                GetSubassemblies(results);
							}

                            cancellationToken.ThrowIfCancellationRequested();
							if (Properties.Flags.HasFlag(NodeProperties.PartCaptions))
							{
								adapter?.Report((new Progress(90), null));
                                GetPartnumberCaptions(results);
							}

                            cancellationToken.ThrowIfCancellationRequested();

							adapter?.Report((new Progress(percentage: 100), results));
                            return results;
                        }
						catch (Exception ex)
						{
							// The exception is kept so that the finally block can log it;
							// rethrowing faults the task.
							exception = ex;
							throw;
                        }
						finally
						{
                            // Runs on success, failure and cancellation; LogCompletion reports
                            // cancellation ahead of any exception.
                            LogCompletion(cancellationToken.IsCancellationRequested, exception, results);
						}
                    }, cancellationToken);
                }

				private void GetSubassemblies(NodeResults results)
				{
					// Only nodes whose Components collection is non-null receive subassemblies.
					foreach (Tea2Node node in results)
					{
						if (node.Identification.Components != null)
						{
							AddAllSubAssemblies(node);
						}
					}
				}

				private void AddAllSubAssemblies(Tea2Node node)
				{
					// A node with an MSW part number is treated as a software MID. Only such nodes
					// get subSW, subDst and CSW reads, while hardware and boot software are read
					// for every node.
					bool isSwMid = !string.IsNullOrEmpty(node.MswPartnumber);

					IApciService apci = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);

					// Without an APCI service the node is left unchanged and nothing is recorded.
					if (apci != null)
					{
						AddSubAssemblyIfWanted(node, apci, ModuleType.subHW);
						if (isSwMid)
						{
							AddSubAssemblyIfWanted(node, apci, ModuleType.subSW);
							AddSubAssemblyIfWanted(node, apci, ModuleType.subDst);
						}
						AddSubAssemblyIfWanted(node, apci, ModuleType.bootSw);

						if (IsSubAssemblyWanted(ModuleType.CSW) && isSwMid)
						{
							AddCSWandSubCSW(apci, node);
						}
					}
				}

				private void AddSubAssemblyIfWanted(Tea2Node node, IApciService apci, ModuleType moduleType)
				{
					if (IsSubAssemblyWanted(moduleType))
					{
						AddAssemblyType(apci, node, moduleType);
					}
				}

				/// <summary>
				/// A null SubAssemblyTypes means every type is wanted.
				/// </summary>
				private bool IsSubAssemblyWanted(ModuleType moduleType) =>
					Properties.SubAssemblyTypes == null || Properties.SubAssemblyTypes.Contains(moduleType);

				private void AddCSWandSubCSW(IApciService apci, Tea2Node node)
				{
					string[] cswPartnumbers = null;
					try
					{
						// The CSW list is read with type code 4; on failure the exception is
						// recorded and no CSWs are added.
						cswPartnumbers = apci.ReadSubAssemblyPartNumber(node.Id.Mid, 4, SubAssemblyTiming);
					}
					catch (Exception ex)
					{
						node.Identification.Exceptions.Add(ex);
						return;
					}
					if (cswPartnumbers != null && cswPartnumbers.Length > 0)
					{
						// The CSWs are numbered from 1 in read order for the subCSW reads. For
						// example, three part numbers query subCSWs 1, 2 and 3. The index advances
						// even when a read throws, so a later CSW still gets its own number.
						byte cswIndex = 1;
						foreach (string cswPartnumber in cswPartnumbers)
						{
							Component[] subccsws = null;
							try
							{
								if (IsSubAssemblyWanted(ModuleType.subCSW))
								{
									subccsws = GetSubCSW(apci, node.Id.Mid, cswIndex++);
								}
							}
							catch (Exception ex)
							{
								var exception = new SubCswIdentificationException(
									$"Error reading subCSW for CSW:{cswPartnumber}", ex);
								node.Identification.Exceptions.Add(exception);
							}
							// The CSW is added even when its subCSW read failed or was not wanted;
							// its subCSWs are then null.
							node.Identification.Components.AddCsw(cswPartnumber, null, subccsws);
						}
					}
				}

				/// <summary>
				/// A custom timing wins over the connection-derived comProps.
				/// </summary>
				private ComProps SubAssemblyTiming => customSubAssemblyTiming?.comProps ?? comProps;

				/// <summary>
				/// Returns null for a null or empty answer; otherwise each part number becomes a
				/// subCSW component in read order.
				/// </summary>
				private Component[] GetSubCSW(IApciService apci, byte mid, byte cswNumber)
				{
					string[] subcswPartnumbers = apci.ReadSubCSWPartNumber(mid, cswNumber, SubAssemblyTiming);
					if (subcswPartnumbers != null && subcswPartnumbers.Length > 0)
					{
						Component[] subccsws = new Component[subcswPartnumbers.Length];
						int i = 0;
						foreach (string subcsw in subcswPartnumbers)
						{
							subccsws[i++] = new Component(ModuleType.subCSW, null, subcsw);
						}
						return subccsws;
					}
					return null;
				}

				private void AddAssemblyType(IApciService apci, Tea2Node node, ModuleType type)
				{
					string[] partNumbers = null;
					try
					{
						// The ModuleType value is cast to byte and used as the subassembly type
						// code.
						partNumbers = apci.ReadSubAssemblyPartNumber(node.Id.Mid, (byte)type, SubAssemblyTiming);
					}
					catch (Exception ex)
					{
						// A failed read is recorded and adds no components for this type; the
						// other types are still read.
						node.Identification.Exceptions.Add(ex);
					}
					if (partNumbers != null && partNumbers.Length > 0)
					{
						foreach (string partNumber in partNumbers)
						{
							node.Identification.Components.Add(type, null, partNumber);
						}
					}
				}

				private void GetPartnumberCaptions(NodeResults result)
				{
					foreach (Tea2Node node in result)
					{
						FillNodeWithPartCaptions(node);
					}
				}

				/// <summary>
				/// A failed lookup is recorded for each component, so the remaining components
				/// still get captions; the subCSWs inside CSW components are captioned too.
				/// </summary>
				private void FillNodeWithPartCaptions(Tea2Node node)
				{
					if (node.Identification.Components == null)
					{
						return;
					}

					foreach (Component component in node.Identification.Components)
					{
						try
						{
							SetComponentCaptionIfExisting(component);
						}
						catch (Exception ex)
						{
							node.Identification.Exceptions.Add(ex);
						}

						if (component.ModuleType == ModuleType.CSW)
						{
							if (component is CswComponent cswComponent)
							{
								foreach (var subCsw in cswComponent.SubCSWs)
								{
									try
									{
										SetComponentCaptionIfExisting(subCsw);
									}
									catch (Exception ex)
									{
										node.Identification.Exceptions.Add(ex);
									}
								}
							}
						}
					}
				}

				private void SetComponentCaptionIfExisting(Component component)
				{
					// ValidateCommand ensures a part-number source exists whenever the
					// PartCaptions flag is set, and this method runs only under that flag.
					component.Caption = PartnumberCaptionDataSource.GetPartCaption(component.PartNumber);
				}

				/// <summary>
				/// All nodes are looked up in a single batched call, and the captions are then
				/// matched back by their (MID, ProductId) key.
				/// </summary>
				private void GetMidCaptions(NodeResults result)
				{
					List<MidProductIdCaptionArgument> args = GetMidCaptionArgs(result);

					var ret = MidCaptionDataSource.GetMidCaptions(args);

					FillWithMidCaption(result, ret.Captions);
				}

				private List<MidProductIdCaptionArgument> GetMidCaptionArgs(NodeResults result)
				{
					List<MidProductIdCaptionArgument> list = new List<MidProductIdCaptionArgument>();
					foreach (var node in result)
					{
						list.Add(new MidProductIdCaptionArgument(node.Mid, Properties.ProductId));
					}
					return list;
				}

				private void FillWithMidCaption(NodeResults result, IDictionary<MidProductIdCaptionArgument, string> midCaptions)
				{
					foreach (var node in result)
					{
						// TryGetValue yields null for a missing key, so a node without a caption
						// gets a null MidCaption.
						midCaptions.TryGetValue(new MidProductIdCaptionArgument(node.Mid, Properties.ProductId), out string caption);
						node.MidCaption = caption;
					}
				}


                /// <summary>
                /// The empty catch keeps a logging failure from replacing the run's result or
                /// exception.
                /// </summary>
                public void LogCompletion(bool isCancelled, Exception exception, NodeResults nodeResults)
                {
					try
					{
                        if (isCancelled)
                        {
                            BothLogs.TryLog(() => ApiLog.API("Tea2NodeRequest.Completion: Cancelled"));
                        }
                        else if (exception != null)
                        {
                            BothLogs.TryLog(() => ApiLog.API("Tea2NodeRequest.Completion: Error: {0}", exception));
                        }
                        else if (nodeResults != null)
                        {
                            BothLogs.TryLog(() => ApiLog.API("Tea2NodeRequest.Completion: Result: {0} nodes", nodeResults.Count));
                        }
                    }
					catch {}
                }

                /// <summary>
                /// Sets the executor of this instance. Is only called by that executor.
                /// </summary>
                public Executor<INodeResults, List<INode>> Executor { set => executor = value; }

				/// <summary>
				/// ValidateCommand has already limited Filter to MidFilter, so the cast holds. A
				/// filter without a Mid gives an empty result, and no detection timeouts or
				/// exclusions apply here.
				/// </summary>
				private NodeResults ReadMidWithFilter()
				{
					IApciService apci = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);
					if (apci != null)
					{
						MidFilter filter = (Filter as MidFilter)!;
						List<Tea2Node> nodeList = new List<Tea2Node>();
						var mid = filter.Mid;
						if (mid == null)
						{
							return new NodeResults(nodeList);
						}
						// A null MidInfo means the MID gave no answer, so the result is empty
						// instead of an error.
						MidInfo midInfo = apci.GetSingleMid(mid.Value, comProps);
						if (midInfo != null)
						{
							AddNewNode(nodeList, midInfo);
						}
						return new NodeResults(nodeList);
					}

					return null;
				}

				private NodeResults ReadMids()
				{
					IApciService apci = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);
					if (apci != null)
					{
						var nodelist = new List<Tea2Node>();
						// Each MidInfo from detection becomes one Tea2Node, in the order the
						// service returns them.
						foreach (var mid in apci.GetAllMids(comProps, customDetectionTimeout, midsToExclude))
						{
							AddNewNode(nodelist, mid);
						}
						return new NodeResults(nodelist);
					}

					return null;
				}

				/// <summary>
				/// Callers ignore the returned node; only its addition to the list matters.
				/// </summary>
				private INode AddNewNode(List<Tea2Node> nodeList, MidInfo mid)
				{
					var node = new Tea2Node(mid);
					nodeList.Add(node);
					return node;
				}

                public void ApiLogResult(string action, bool cancelled, Exception exception, INodeResults result)
                {
					// Nothing is logged unless the result is a NodeResults, so a null result
					// writes no line. Cancellation is reported ahead of an exception.
					if (result is not NodeResults nodeResults) return;
					string logtext = "Tea2NodeRequest ended.";
					if (cancelled)
					{
						logtext = string.Format("Tea2NodeRequest.{0} was cancelled.", action);
					}
					else if (exception != null)
					{
						logtext = string.Format("Tea2NodeRequest.{0} threw exception {1}", action, exception);
					}
					else if (result != null)
					{
						logtext = LogOutput("Tea2NodeRequest.Completion", nodeResults);
					}

                    BothLogs.TryLog(() => ApiLog.API(logtext));
                }

				private string LogOutput(string callingMethod, NodeResults result)
				{
					// Formats every node's long string together with the node count.
					return string.Format("{0}: {1}", callingMethod, ApiLogger.FormatWithCount("nodes", result.Select((Tea2Node n) => n.ToLongString())));
				}

                /// <summary>
                /// The first data source of each type wins, and the property is null when no source
                /// of that type is present.
                /// </summary>
                public IPartnumberCaptionDataSource PartnumberCaptionDataSource =>
					DataSources.FirstOrDefault(d => d is IPartnumberCaptionDataSource) as IPartnumberCaptionDataSource;
				public IMidCaptionDataSource MidCaptionDataSource =>
					DataSources.FirstOrDefault(d => d is IMidCaptionDataSource) as IMidCaptionDataSource;

				/// <summary>
				/// By default the flags are NoCaptions and SubAssemblyTypes is not set, which means
				/// all types once subassemblies are requested.
				/// </summary>
				internal NodeRequestProperties Properties = new NodeRequestProperties(NodeProperties.NoCaptions);
			}
    }
}
