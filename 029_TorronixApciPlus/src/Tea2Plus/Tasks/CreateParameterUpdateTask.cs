/*
 * Collects copies of parameters and their bindings, grouped by node, and then hands them to a new
 * SequentialParameterUpdateTask, which it adds to its parent task set. Until it runs, it only
 * gathers data. Here FindNodesForParametersTask fills it through AddParameterRange. Execute sends
 * no requests; it passes the two dictionaries and every stored setting to the new task and then
 * completes. So all AddParameterRange calls must come before Execute for the new task to receive
 * their data.
 */
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using static Torronix.ApciPlus.Checking.Check;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	/// <summary>
	/// A builder task: it does no communication itself. Its one job is to put the real update task
	/// into the parent.
	/// </summary>
	internal class CreateParameterUpdateTask : Task
	{
		/// <summary>
		/// This receives the created SequentialParameterUpdateTask through IAddTask.Add when
		/// Execute runs.
		/// </summary>
		private readonly IAddTask parent;
		private readonly IDiagnosticServices appLayer;
		private readonly ushort sa;
		private readonly IParameterDataSource parameterSource;
		private readonly ISecuritySource securitySource;
		private readonly ParameterUpdateResultLevel updateResultLevel;
		private readonly bool abortOnNodeError;
		private readonly bool abortNodeOnFirstFailure;
		private readonly bool useKeyOffOnReset;
		private readonly IPreProgramming preProgramming;
		private readonly int priority;
		private readonly ParameterAccessType preferredWriteAccess;
		private Fingerprint fingerprint;

		/// <summary>
		/// This is passed through unchanged. It is null when the byte-address constructor is used.
		/// </summary>
		private object reserver;

		/// <summary>
		/// Only nodes for which a non-null bindings list was given get an entry, so a key in
		/// Parameters may have no key here.
		/// </summary>
		private Dictionary<Tea2PlusNode, List<IParameterBinding>> bindings = new Dictionary<Tea2PlusNode, List<IParameterBinding>>();

		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(CreateParameterUpdateTask)));

		private List<Tea2PlusNode> nodeProgrammingOrder;

		/// <summary>
		/// A node key is created on its first AddParameterRange call, and later calls append to the
		/// same list.
		/// </summary>
		internal Dictionary<Tea2PlusNode, List<Tea2PlusParameter>> Parameters { get; } = new Dictionary<Tea2PlusNode, List<Tea2PlusParameter>>();

		/// <summary>
		/// NotNull.Require checks node and parameters before anything is stored. Nothing is removed
		/// as a duplicate. For example, two calls for node N with 2 and then 3 parameters leave a
		/// list of 5 entries.
		/// </summary>
		internal void AddParameterRange(Tea2PlusNode node, IEnumerable<Tea2PlusParameter> parameters, IList<IParameterBinding> bindings = null)
		{
			NotNull.Require(log, node, nameof(node));
			NotNull.Require(log, parameters, nameof(parameters));

			if (!this.Parameters.TryGetValue(node, out var storedParametersInNode))
			{
				storedParametersInNode = new List<Tea2PlusParameter>();
				this.Parameters.Add(node, storedParametersInNode);
			}

			// The Tea2PlusParameter copy constructor makes the stored objects, so the list holds
			// new instances and not the caller's.
			var clonedParameters = CloneParameters(parameters);
			storedParametersInNode.AddRange(clonedParameters);

			// Bindings are optional. When null, the bindings map is left untouched for this node.
			if (bindings != null)
			{
				if (!this.bindings.TryGetValue(node, out var storedBindingsInNode))
				{
					storedBindingsInNode = new List<IParameterBinding>();
					this.bindings.Add(node, storedBindingsInNode);
				}

				// Bindings are appended as given, not copied, and the same accumulation as for
				// parameters applies.
				storedBindingsInNode.AddRange(bindings);
			}
		}

		private List<Tea2PlusParameter> CloneParameters(IEnumerable<Tea2PlusParameter> oldParameters)
		{
			var clonedParameters = new List<Tea2PlusParameter>();
			foreach (var parameter in oldParameters)
			{
				clonedParameters.Add(new Tea2PlusParameter(parameter));
			}
			return clonedParameters;
		}

		/// <summary>
		/// The byte source address widens to ushort. reserver is fixed to null, and preProgramming
		/// keeps its null default.
		/// </summary>
		public CreateParameterUpdateTask(IAddTask parent, IDiagnosticServices appLayer, byte sa, IParameterDataSource parameterSource, ISecuritySource securitySource, ParameterUpdateResultLevel updateResultLevel, bool abortOnNodeError, bool abortNodeOnFirstFailure, bool useKeyOffOnReset, int priority, ParameterAccessType preferredWriteAccess, Fingerprint fingerprint, List<Tea2PlusNode> nodeProgrammingOrder) : this(parent, appLayer, sa, parameterSource, securitySource, updateResultLevel, abortOnNodeError, abortNodeOnFirstFailure,useKeyOffOnReset, priority, preferredWriteAccess,  fingerprint, null, nodeProgrammingOrder)
		{
			
		}

		public CreateParameterUpdateTask(IAddTask parent, IDiagnosticServices appLayer, ushort sa, IParameterDataSource parameterSource, ISecuritySource securitySource, ParameterUpdateResultLevel updateResultLevel, bool abortOnNodeError, bool abortNodeOnFirstFailure, bool useKeyOffOnReset, int priority, ParameterAccessType preferredWriteAccess, Fingerprint fingerprint, object reserver, List<Tea2PlusNode> nodeProgrammingOrder, IPreProgramming preProgramming = null) : base(priority)
		{
			this.parent = parent;
			this.appLayer = appLayer;
			this.sa = sa;
			this.parameterSource = parameterSource;
			this.securitySource = securitySource;
			this.updateResultLevel = updateResultLevel;
			this.abortOnNodeError = abortOnNodeError;
			this.abortNodeOnFirstFailure = abortNodeOnFirstFailure;
			this.useKeyOffOnReset = useKeyOffOnReset;
			this.preProgramming = preProgramming;
			this.priority = priority;
			this.preferredWriteAccess = preferredWriteAccess;
			this.fingerprint = fingerprint;
			this.reserver = reserver;
			this.nodeProgrammingOrder = nodeProgrammingOrder;
		}

		public override void Execute()
		{
			// The dictionaries and settings are handed over as they stand now. The parent decides
			// when the new task runs.
			parent.Add(new SequentialParameterUpdateTask(appLayer, sa, Parameters, parameterSource, securitySource, updateResultLevel, abortOnNodeError, abortNodeOnFirstFailure, useKeyOffOnReset, priority, preferredWriteAccess, fingerprint, reserver, nodeProgrammingOrder, bindings, preProgramming));

			// This task completes as soon as the follow-up task is queued, whatever later happens
			// to the update.
			Set(TaskState.Completed);
		}
	}
}
