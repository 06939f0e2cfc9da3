/*
 * Updates parameters across a whole vehicle in three sequential steps, the last of which is
 * created at run time. FindNodesForParametersTask works out, for each Tea2 node, which requested
 * parameters that node's data source lists, and passes them to the CreateParameterUpdateTask it
 * holds a reference to. CreateParameterUpdateTask then builds a ParameterUpdateTask from that
 * per-node map and adds it to the parent through IAddTask, making it the third child. The parent's
 * GetResult reads that child by position, so the order of the first two Adds matters.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    internal class VehicleParameterUpdateTask : SequentialTaskSet, IAddTask
    {
        internal VehicleParameterUpdateTask(IApciService apciService, ComProps comProps, IParameterDataSource parameterDataSource, IVehicle vehicle, IList<IParameter> parameters, bool abortOnNodeError, bool abortNodeOnFirstFailure, int priority, ApciWrapper.Apci.Fingerprint fingerprint) 
            : base(priority)
        {
            // Create is built first because Find needs a reference to it. Find is still added
            // first, so it fills Create's Parameters before Create executes.
            CreateParameterUpdateTask createParameterUpdateTask = new CreateParameterUpdateTask(this, apciService, parameterDataSource, comProps, abortOnNodeError, abortNodeOnFirstFailure, priority, fingerprint);
            FindNodesForParametersTask findNodesForParametersTask = new FindNodesForParametersTask(createParameterUpdateTask, parameterDataSource, vehicle, parameters, priority);
            
            Add(findNodesForParametersTask);
            Add(createParameterUpdateTask);
        }

        public ParameterUpdateResults GetResult()
        {
            // The third child exists only after CreateParameterUpdateTask has executed. If that
            // entry is not a ParameterUpdateTask, the as-cast yields null, and so does the result.
            var parameterUpdateTask = this.Tasks[2] as ParameterUpdateTask;
            return parameterUpdateTask?.GetResult();
        }

        public override Progress GetProgress()
        {
            if (State == TaskState.Completed)
            {
                return new Progress(100);
            }
            int tasksCount = Tasks.Count;
            // The average covers the children present now, so it can fall when the third child
            // appears. Two finished children give 100; adding a third at 0 gives (100 + 100 + 0) /
            // 3, truncated to 66.
            return new Progress((int)Tasks.Select(t => t.GetProgress()).Sum(p => p.Percentage / (float)tasksCount));
        }

        /// <summary>
        /// Lets CreateParameterUpdateTask, which sees this set only as an IAddTask, append the task
        /// it builds to this set.
        /// </summary>
        void IAddTask.Add(ITask task)
        {
            Add(task);
        }
    }

    internal class FindNodesForParametersTask : Task
    {
        private readonly CreateParameterUpdateTask task;
        private readonly IParameterDataSource parameterDataSource;
        private readonly IVehicle vehicle;
        private readonly IList<IParameter> parameters;

        public FindNodesForParametersTask(CreateParameterUpdateTask task, IParameterDataSource parameterDataSource, IVehicle vehicle, IList<IParameter> parameters, int priority) : base(priority)
        {
            this.task = task;
            this.parameterDataSource = parameterDataSource;
            this.vehicle = vehicle;
            this.parameters = parameters;
        }

        public override void Execute()
        {
            // Nodes that are not Tea2Node are skipped and get no entry in the map.
            foreach (var node in vehicle.Nodes)
            {
                if (node is Tea2Node tea2Node)
                {
                    ParameterPropertiesData parametersInNode = parameterDataSource.GetParameterPropertiesData(SearchProperties.Codes, tea2Node.Mid, tea2Node.MswPartnumber, tea2Node.Ds1Partnumber);
                    // Each requested code is upper-cased before it is looked up among this mid's
                    // parameter keys. The mid must be a key in the returned data, or the indexer
                    // throws. A parameter listed for several nodes is added to each of them.
                    var nodeParameters = parameters.Where(x => parametersInNode.ParameterProperties[tea2Node.Mid].ContainsKey(x.Id.Code.ToUpper()));
                    // A Tea2 node with no matching parameters still gets an empty list, because
                    // AddParameterRange creates the entry before appending.
                    task.AddParameterRange(node, nodeParameters);
                }
            }
            Set(TaskState.Completed);
        }
    }

    /// <summary>
    /// This task is to be used as a member of VehicleParameterUpdateTask, it creates a ParameterUpdateTask
    /// from the parameters collected by FindNodesForParametersTask.
    /// </summary>
    internal class CreateParameterUpdateTask : Task
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(CreateParameterUpdateTask)));

        /// <summary>
        /// Per-node parameter lists filled by FindNodesForParametersTask. This same dictionary
        /// instance is handed to the ParameterUpdateTask in Execute.
        /// </summary>
        internal Dictionary<INode, List<IParameter>> Parameters { get; } = new Dictionary<INode, List<IParameter>>();

        private readonly IAddTask parent;
        private readonly IApciService apciService;
        private readonly IParameterDataSource parameterDataSource;
        private readonly bool abortOnNodeError;
        private readonly bool abortNodeOnFirstFailure;
        private readonly int priority;
        private readonly ApciWrapper.Apci.Fingerprint fingerprint;
        private ComProps comProps;

        internal void AddParameterRange(INode node, IEnumerable<IParameter> parameters)
        {
            Check.NotNull.Require(log, node, nameof(node));
            Check.NotNull.Require(log, parameters, nameof(parameters));
            
            // A node passed more than once has its parameters appended to its existing list rather
            // than replacing it. A lazy sequence is enumerated here by AddRange.
            if (!Parameters.TryGetValue(node, out List<IParameter> nodeParameters))
            {
                nodeParameters = new List<IParameter>();
                Parameters.Add(node, nodeParameters);
            }

            nodeParameters.AddRange(parameters);
        }

        public CreateParameterUpdateTask(IAddTask parent, IApciService apciService, IParameterDataSource parameterDataSource, ComProps comProps, bool abortOnNodeError, bool abortNodeOnFirstFailure, int priority, ApciWrapper.Apci.Fingerprint fingerprint) : base(priority)
        {
            this.parent = parent;
            this.comProps = comProps;
            this.apciService = apciService;
            this.parameterDataSource = parameterDataSource;
            this.abortOnNodeError = abortOnNodeError;
            this.abortNodeOnFirstFailure = abortNodeOnFirstFailure;
            this.priority = priority;
            this.fingerprint = fingerprint;
        }

        public override void Execute()
        {
            // Whatever Parameters holds at this point is what gets updated, so this must run after
            // FindNodesForParametersTask has executed.
            parent.Add(new ParameterUpdateTask(apciService, comProps, parameterDataSource, Parameters, abortOnNodeError, abortNodeOnFirstFailure, priority, fingerprint));
            Set(TaskState.Completed);
        }
    }
}
