/*
 * Runs a parameter update for a whole vehicle as a sequence of child tasks.
 * FindNodesForParametersTask runs first. For each Tea2Plus node, it asks the binding source which
 * of the requested parameter codes that node binds, and it hands those parameters and bindings to
 * CreateParameterUpdateTask. That task then appends a SequentialParameterUpdateTask to this same
 * set through IAddTask, so after it runs the set holds three tasks. GetResult reads the outcome
 * from the third task, and GetProgress reads per-node details from the node tasks inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Checking.Check;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
	/// <summary>
	/// Implementing IAddTask lets a child task append work to this set while the set is running.
	/// </summary>
	internal class VehicleUpdateParameterTask : SequentialTaskSet, IAddTask
	{
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(VehicleUpdateParameterTask)));
		private readonly IDiagnosticServices appLayer;
		/// <summary>
		/// When true, GetResult throws instead of returning results if the set did not complete.
		/// </summary>
		private bool abortOnNodeError;
		private bool abortNodeOnFirstFailure;

		private object reserver;

		internal VehicleUpdateParameterTask(IDiagnosticServices appLayer, ushort sa, IVehicle vehicle, IList<Tea2PlusParameter> parameters, IParameterDataSource parameterSource, ISecuritySource securitySource, ParameterUpdateResultLevel resultLevel, bool abortOnNodeError, bool abortNodeOnFirstFailure, bool useKeyOffOnReset, int priority, ParameterAccessType preferredWriteAccess, Fingerprint fingerprint, object reserver, List<Tea2PlusNode> nodeProgrammingOrder, IPreProgramming preProgramming = null) : base(priority)
		{
			this.appLayer = appLayer;

			// This is built first because the find task needs a reference to it in order to feed
			// it.
			var createParameterUpdateTask = new CreateParameterUpdateTask(this, appLayer, sa, parameterSource, securitySource, resultLevel, abortOnNodeError, abortNodeOnFirstFailure, useKeyOffOnReset, priority, preferredWriteAccess, fingerprint, reserver, nodeProgrammingOrder, preProgramming);
			var findNodesTask = new FindNodesForParametersTask(createParameterUpdateTask, vehicle, parameters, parameterSource, preferredWriteAccess, priority);

			this.abortOnNodeError = abortOnNodeError;
			this.abortNodeOnFirstFailure = abortNodeOnFirstFailure;
			this.reserver = reserver;

			// The order matters: nodes must be found and stored before the create task hands the
			// data on.
			Add(findNodesTask);
			Add(createParameterUpdateTask);
		}

		/// <summary>
		/// With abortOnNodeError set and the set not completed, the set's own exception comes
		/// first, then the first child exception. If neither exists, an internal exception is
		/// logged and thrown. Otherwise the method returns the update task's result, or null if
		/// that task was never appended.
		/// </summary>
		public ParameterUpdateResults GetResult()
		{
			if (abortOnNodeError && State != TaskState.Completed)
			{
				if (Exception != null)
				{
					throw Exception;
				}

				var exception = GetFirstException();

				if (exception != null)
				{
					throw exception;
				}

				throw log.Fatal(new InternalAPCIPlusException($"VehicleUpdateParameterTask failed but no errors reported. {ToString()}"));
			}

			// Index 2 is the task that CreateParameterUpdateTask appended after the two tasks
			// added in the constructor.
			if (Tasks.Count > 2)
			{
				if (Tasks[2] is SequentialParameterUpdateTask sequentialParameterTask)
				{
					return sequentialParameterTask.GetResult();
				}
			}

			return null;
		}

		/// <summary>
		/// Node tasks may be wrapped in a Shield, so this unwraps the shield. It returns null for
		/// any other task type.
		/// </summary>
		private NodeParameterUpdateTask AsNodeUpdateTask(ITask task)
		{
			if (task is NodeParameterUpdateTask nodeParameterUpdateTask)
			{
				return nodeParameterUpdateTask;
			}

			if (task is Shield<NodeParameterUpdateTask> shieldedNodeParameterUpdateTask)
			{
				return shieldedNodeParameterUpdateTask.Shielded;
			}

			return null;
		}

		/// <summary>
		/// Every child task counts equally. For example, three tasks at 100, 100 and 40 percent
		/// give 100/3 + 100/3 + 40/3 = 80. The details are keyed by node id text.
		/// </summary>
		public override Progress GetProgress()
		{
			var totalCount = Tasks.Count;

			var progressDetails = new EquatableDictionary<string, ParameterUpdateProgressDetails>();

			// SingleOrDefault yields null before the update task exists and throws if more than
			// one is present.
			var sequentialParameterTask = TasksOfType<SequentialParameterUpdateTask>().SingleOrDefault();
			if (sequentialParameterTask != null)
			{
				foreach (var t in sequentialParameterTask.Tasks)
				{
					var nodeParameterUpdateTask = AsNodeUpdateTask(t);

					if (nodeParameterUpdateTask != null)
					{
						progressDetails.Add(nodeParameterUpdateTask.node.Id.ToString(), (ParameterUpdateProgressDetails)t.GetProgress().Details);
					}
				}
			}

			var progress = Tasks.Select(t => t.GetProgress()).Sum(p => p.Percentage / (float)totalCount);
			return new Progress((int)progress, progressDetails);
		}

		void IAddTask.Add(ITask task)
		{
			Add(task);
		}
	}

	/// <summary>
	/// For each Tea2Plus node, this task finds which requested parameters have bindings there and
	/// stores them in the create task.
	/// </summary>
	internal class FindNodesForParametersTask : Task
	{
		private readonly CreateParameterUpdateTask task;
		private readonly IVehicle vehicle;
		private readonly IList<Tea2PlusParameter> parameters;
		private readonly IParameterDataSource parameterSource;
		private readonly ParameterAccessType preferredWriteAccess;

		public FindNodesForParametersTask(CreateParameterUpdateTask task, IVehicle vehicle, IList<Tea2PlusParameter> parameters, IParameterDataSource parameterSource, ParameterAccessType preferredWriteAccess, int priority) : base(priority)
		{
			this.task = task;
			this.vehicle = vehicle;
			this.parameters = parameters;
			this.parameterSource = parameterSource;
			this.preferredWriteAccess = preferredWriteAccess;
		}

		public override void Execute()
		{
			foreach (var node in vehicle.Nodes)
			{
				if (node is Tea2PlusNode tea2PlusNode)
				{
					// The filter holds the codes of all requested parameters and is rebuilt for
					// each node.
					var filter = new ParameterCodeFilter();
					foreach (var parameter in parameters)
					{
						filter.ParameterCodes.Add(parameter.Id.Code);
					}

					var binaryExpression = FilterExpression<IParameterFilter>.And(filter, FilterExpression<IParameterFilter>.True());

					var bindings = parameterSource.BindingSource.GetParameterBindings(binaryExpression, tea2PlusNode, preferredWriteAccess);

					var codesInNode = bindings.Select(x => x.ParameterCode);

					// Nodes with no matching bindings are skipped. A parameter bound in several
					// nodes is stored for each of those nodes.
					if (codesInNode.Any())
					{
						var parametersInNode = parameters.Where(x => codesInNode.Contains(x.Id.Code));
						task.AddParameterRange(tea2PlusNode, parametersInNode, bindings);
					}
				}
			}

			// The task completes even when no node matched, leaving the create task with empty
			// maps.
			Set(TaskState.Completed);
		}
	}
}
