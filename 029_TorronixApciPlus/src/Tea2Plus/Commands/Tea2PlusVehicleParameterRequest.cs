/*
 * Runs a parameter request against a whole vehicle, building on the executable and execution path
 * of Tea2PlusParameterRequestBase. The constructor plugs PrivateExecute and the abort flags into
 * that inherited executable. ExecuteAsync first copies the caller's ParameterContext into the
 * executable, then validates, logs the inputs, and hands off to the base ExecuteAsync.
 * PrivateExecute builds a ParameterRequestTask from the executable's sources and settings and
 * drives it to a ParameterResults. SetVehicle keeps the caller's vehicle for identity checks, and
 * the task works on a copy made of cloned nodes.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.Commands;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
	public class Tea2PlusVehicleParameterRequest : Tea2PlusParameterRequestBase, IFingerprintable
	{
		private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusVehicleParameterRequest)));

		/// <summary>
		/// With no connection, abortOnError is true and abortOnAdapterError is false.
		/// </summary>
		public Tea2PlusVehicleParameterRequest() : this(null, true)
		{
		}

		public Tea2PlusVehicleParameterRequest(IConnection connection, bool abortOnError, bool abortOnAdapterError = false) : base(connection)
		{
			executable.execute = PrivateExecute;
			executable.abortOnError = abortOnError;
			executable.abortOnAdapterError = abortOnAdapterError;
		}

		private ParameterResults PrivateExecute(CancellationToken cancellationToken, IProgress<(Progress progress, object data)> progress)
		{
			IDiagnosticServices diagnosticServices = null;
			// ISO 14229 services are fetched only when values or related values must be read from
			// the vehicle; for any other properties the task gets null diagnostic services.
			if(Properties.HasFlag(ParameterProperty.Value) || Properties.HasFlag(ParameterProperty.RelatedValues))
			{
				diagnosticServices = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
			}
			var task = new ParameterRequestTask(diagnosticServices,
								ConnectionToAddress<TesterAddress>.Instance.Get(Connection),
								executable.Vehicle,
								executable.Filter,
								executable.ParameterDataSource,
								executable.SecuritySource,
								executable.TextDataSource,
								executable.DiagnosticObjectGroupSource,
								executable.ParameterCodeSource,
								executable.Properties,
								executable.PreferredAccess,
								executable.Priority,
								executable.abortOnError,
								executable.abortOnAdapterError,
								executable.ParameterContext,
								Fingerprint,
								optimizeAddressParameterReading,
								CommandControl)
			{
				TimeMonitor = executable.executor.Monitor
			};

			// The progress is cast back to the adapter; a progress of any other type becomes null.
			using (var driver = new TaskDriver<ParameterRequestProgress>(task, cancellationToken, progress as ProgressAdapter<ParameterRequestProgress>))
			{
				driver.Execute();
				return task.GetResult();
			}
		}

		public override Task<IParameterResults> ExecuteAsync(IProgress<ParameterRequestProgress> progress, CancellationToken cancellationToken)
		{
			try
			{
				// The copy must be in place first, because ValidateCommand may fill VehicleRef on
				// executable.ParameterContext; a null ParameterContext clears any context left
				// from an earlier run.
				CloneParameterContext();

				ValidateCommand();

				LogInput("Tea2PlusVehicleParameterRequest.ExecuteAsync");

				return base.ExecuteAsync(progress, cancellationToken);
			}
			catch (Exception ex)
			{
				LogException("Tea2PlusVehicleParameterRequest.ExecuteAsync", ex);
				throw;
			}
		}

		public override Task<IParameterResults> ExecuteAsync(IProgress<ParameterRequestProgress> progress) { return ExecuteAsync(progress, CancellationToken.None); }
		public override Task<IParameterResults> ExecuteAsync(CancellationToken cancellationToken) { return ExecuteAsync(null, cancellationToken); }
		public override Task<IParameterResults> ExecuteAsync() { return ExecuteAsync(null, CancellationToken.None); }

		private void LogInput(string callingMethod)
		{
			if (executable.Vehicle != null)
			{
				// Each node must be a Tea2PlusNode for this cast; otherwise logging throws, and
				// the exception is logged and rethrown by ExecuteAsync.
				var s = ApiLogger.Format(executable.Vehicle.Nodes.Cast<Tea2PlusNode>().Select(n => string.Format("({0})", n.ToLongString())), "[", "]");
				LogInputsToApiLog(callingMethod, executable.Vehicle.ToString(), s);
			}
			else LogInputsToApiLog(callingMethod, "Vehicle", "none");
		}

		private string GetVehicleString()
		{
			var sb = new StringBuilder();
			if(executable.Vehicle != null)
			{
				// Gives the vehicle text, then its nodes in braces with commas only between them;
				// two nodes give Vehicle{(a),(b)}. A node that is not a Tea2PlusNode falls back to
				// ToString.
				sb.Append(executable.Vehicle);
				sb.Append('{');
				int i = 0;
				foreach (var node in executable.Vehicle.Nodes)
				{
					if (i++ > 0) sb.Append(',');
					sb.Append(string.Format("({0})", (node is Tea2PlusNode tNode ? tNode.ToLongString() : node.ToString())));
				}
				sb.Append('}');
			}
			else sb.Append("none");
			return sb.ToString();
		}

		#region IFingerprintable

		IFingerprint IFingerprintable.Fingerprint
		{
			get { return Fingerprint; }
			set
			{
				// VadidateFingerprintType checks the value before the as-cast; the as-cast yields
				// null for any IFingerprint that is not a Fingerprint.
				VadidateFingerprintType(value);
				Fingerprint = value as Fingerprint;
			}
		}

		#endregion IFingerprintable

		#region ICommandProps

		public bool AbortOnError
		{
			get { return executable.abortOnError; }
			set { executable.abortOnError = value; }
		}

		public bool AbortOnAdapterError
		{
			get { return executable.abortOnAdapterError; }
			set { executable.abortOnAdapterError = value; }
		}

		#endregion ICommandProps

		public ParameterContext ParameterContext { get; set; }

		private void CloneParameterContext()
		{
			if (ParameterContext != null)
			{
				executable.ParameterContext = (ParameterContext)ParameterContext.Clone();
			}
			else executable.ParameterContext = null;
		}

		/// <summary>
		/// The vehicle must not be null, because its Nodes are read directly. Node is reset so that
		/// only the vehicle is set. The original is kept for comparison with
		/// ParameterContext.VehicleRef. The task gets a new Vehicle holding clones of the nodes, so
		/// later adds or removes on the caller's node list do not reach the request.
		/// </summary>
		public void SetVehicle(IVehicle vehicle)
		{
			executable.Node = null;
			executable.OriginalVehicle = vehicle;
			var v = new Vehicle();
			foreach (INode node in vehicle.Nodes) v.Nodes.Add((INode)node.Clone());
			executable.Vehicle = v;
		}

		protected override void ValidateCommand()
		{
			base.ValidateCommand();

			// The vehicle checks apply only when Value, RelatedValues or Binding is requested;
			// other property sets need no vehicle.
			if (Properties.HasFlag(ParameterProperty.Value) || Properties.HasFlag(ParameterProperty.RelatedValues) || Properties.HasFlag(ParameterProperty.Binding))
			{
				if (executable.Vehicle == null)
				{
					throw log.Fatal(new InvalidOperationException("Vehicle is required for Value and//or Binding property."));
				}

				if (executable.ParameterContext != null)
				{
					if (executable.ParameterContext.ContextType == ParameterContext.ParameterContextType.Node)
					{
						throw log.Error(new InvalidOperationException("The ParameterContext is for Node. Can't be used with this command."));
					}
					// The context's vehicle is compared with the caller's original vehicle, not
					// the clone; a context that has no vehicle is bound to the original here.
					if (executable.ParameterContext.VehicleRef != null)
					{
						if (executable.ParameterContext.VehicleRef != executable.OriginalVehicle)
						{
							throw log.Error(new InvalidOperationException("The Vehicle in the ParameterContext does not match the Vehicle of the Command"));
						}
					}
					else
					{
						executable.ParameterContext.VehicleRef = executable.OriginalVehicle;
					}
				}

				// An empty node list is rejected here, before the per-node checks.
				if (executable.Vehicle.Nodes.Count < 1)
				{
					throw log.Error(new InvalidOperationException("The vehicle must contain atleast 1 node."));
				}

				// Every node is cast to Tea2PlusNode and must have a NodeName and a non-null,
				// non-empty MswPartnumber; the first node that fails throws.
				foreach (var node in executable.Vehicle.Nodes)
				{
					if (((Tea2PlusNode)node).NodeName == null) throw log.Error(new InvalidOperationException("Node name in node must not be null."));
					if (((Tea2PlusNode)node).MswPartnumber == null) throw log.Error(new InvalidOperationException("Msw partnumber in node must not be null."));
					if (((Tea2PlusNode)node).MswPartnumber == string.Empty) throw log.Error(new InvalidOperationException("Msw partnumber in node must not be empty."));
				}
			}
		}
	}	// End of Tea2PlusVehicleParameterRequest
}
