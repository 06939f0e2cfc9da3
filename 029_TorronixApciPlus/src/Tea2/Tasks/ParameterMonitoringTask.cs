/*
 * Runs a repeating poll of one node's monitored parameters. A first step registers the histories'
 * parameters with the shared MonitoredMids registry and starts device monitoring. Each iteration
 * then runs a CheckMonitoredDataTask whose handler turns fresh values and errors into history
 * samples. A parameter is treated as dirty when its device timestamp has not moved since the last
 * poll, or when it is in neither the results nor the errors; it then gets a delayed re-check that
 * runs in parallel with the interval sleep. Each iteration ends in a cliff that calls
 * ResetCheckMonitoreDataTask, which queues the next check and removes the previous iteration's
 * tasks, so the set keeps extending itself until Stop. Samples that changed collect in
 * progressItems until PopProgressItems drains them.
 */
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2.Entities;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Architecture.ValueRecord;
using System;
using System.Collections.Generic;
using System.Linq;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    #region Parameter Monitoring Task
    internal class ParameterMonitoringTask : SequentialTaskSet
    {
        #region Private Fields
        /// <summary>
        /// Set by a non-cancel Stop; once true, State reports Completed whatever the queued tasks
        /// are doing.
        /// </summary>
        private bool isStopOrdered;
        /// <summary>
        /// Also returned through GetResult. Every result or error must match exactly one of these
        /// histories by code and binding kind.
        /// </summary>
        private readonly IList<ParameterHistory> histories;
        private readonly bool isRequestSynchronizationOn;
        private readonly int priority;
        /// <summary>
        /// The constructor's interval multiplied by 1000; it is the period of each iteration's main
        /// Sleeper.
        /// </summary>
        private readonly ulong monitoringInterval_µS;
        private CheckMonitoredDataTask checkMonitoredDataTask;
        private readonly List<Tea2Parameter> parameters;
        private Cliff<CheckMonitoredDataTask> cmdtCliff;
        private Sleeper sleeper;
        private Cliff sleeperCliff;
        private ComProps comProps;
        private DateTime startTime;
        /// <summary>
        /// The dirty-path iteration set. It goes into currentIteration only after its dirty handler
        /// has run, so the following reset removes it.
        /// </summary>
        private ITask parallelDirtyTask;
        /// <summary>
        /// Set under syncObject by Stop, so an InitiateMonitoring step that has not yet run does
        /// not start the device.
        /// </summary>
        private bool isStopped;
        /// <summary>
        /// Serializes InitiateMonitoring with Stop for this instance.
        /// </summary>
        private readonly System.Threading.Lock syncObject = new System.Threading.Lock();
        /// <summary>
        /// Samples that changed since the last PopProgressItems call; keyed by parameter, so a
        /// second change of the same parameter before a pop replaces the first.
        /// </summary>
        private readonly Dictionary<IParameter, MonitorSample> progressItems = new Dictionary<IParameter, MonitorSample>();
        /// <summary>
        /// Device timestamp of the last value or error seen for each parameter id. An equal
        /// timestamp on the next poll means no new value arrived.
        /// </summary>
        private readonly Dictionary<Tea2ParameterId, long> lastReceived = new Dictionary<Tea2ParameterId, long>();
        /// <summary>
        /// Tasks queued for the current regular iteration. ResetCheckMonitoreDataTask removes them
        /// once the next iteration is queued.
        /// </summary>
        private List<ITask> currentIteration = new List<ITask>();
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterMonitoringTask)));
        /// <summary>
        /// Shared by all instances. It starts one minute in the past so the first request does not
        /// wait.
        /// </summary>
        private static DateTime lastSentRequestTime = DateTime.Now.AddMinutes(-1);
        /// <summary>
        /// Guards lastSentRequestTime. Because DelayRequestIfNeeded sleeps while holding it,
        /// requests from every monitor in the process are spaced out.
        /// </summary>
        private static readonly System.Threading.Lock RequestsSyncLock = new System.Threading.Lock();
        #endregion
        #region Constructor
        internal ParameterMonitoringTask(IList<ParameterHistory> histories, INode node, ulong monitoringInterval, bool isRequestSynchronizationOn, int priority, IApciService service, IConnection connection)
            : base(priority)
        {
            this.histories = histories;
            this.isRequestSynchronizationOn = isRequestSynchronizationOn;
            // The cast throws InvalidCastException for any node that is not a Tea2Node.
            Node = (Tea2Node)node;
            this.priority = priority;
            Service = service;
            // For example, an interval of 500 becomes 500000, the value handed to the interval
            // Sleeper.
            monitoringInterval_µS = monitoringInterval * 1000;
            // Wait before a dirty re-check. It uses the same scale as monitoringInterval_µS, so
            // 100000 matches an interval of 100.
            DirtySleeperPeriod = 100000;
            // Casting each history's parameter throws if any is not a Tea2Parameter. This list
            // feeds every regular check task and is what Stop unregisters.
            parameters = new List<Tea2Parameter>(from p in histories select (Tea2Parameter)p.Parameter);
            // Get corresponding comProps
            comProps = connection.Settings.CommunicationSettings is SaeJ1587Settings
                ? ((SaeJ1587Settings)connection.Settings.CommunicationSettings).TimingSettings.comProps
                : SaeJ1587Timing.Default.comProps;
            // Queued first, so monitoring is started on the device before the first check runs.
            Add(new Cliff(this, InitiateMonitoring));
            // Queues the first check and its handler; currentIteration is still empty, so nothing
            // is removed.
            ResetCheckMonitoreDataTask();
            ProgressTracker = new BinaryProgressTracker();
        }
        #endregion
        #region public
        public IApciService Service { get; }
        public ComProps ComProps => comProps;
        public Tea2Node Node { get; }
        #endregion
        #region private
        /// <summary>
        /// Every task of a regular iteration goes through here so the next reset can remove it.
        /// </summary>
        private void AddIterationTask(ITask task)
        {
            Add(task);
            currentIteration.Add(task);
        }
        /// <summary>
        /// Returns the current iteration's tasks and starts an empty list; the caller removes the
        /// returned tasks.
        /// </summary>
        private IEnumerable<ITask> ResetIteration()
        {
            List<ITask> retval = currentIteration;
            currentIteration = new List<ITask>();
            return retval;
        }
        private void RemoveTasks(IEnumerable<ITask> tasks)
        {
            Remove(tasks);
        }
        /// <summary>
        /// Runs as the last step of each iteration. The new check and its handler are added before
        /// the old iteration's tasks, including the cliff now running this method, are removed.
        /// </summary>
        private void ResetCheckMonitoreDataTask()
        {
            IEnumerable<ITask> oldTasks = ResetIteration();
            checkMonitoredDataTask = new CheckMonitoredDataTask(this, parameters);
            cmdtCliff = new Cliff<CheckMonitoredDataTask>(checkMonitoredDataTask, HandleCheckMonitoredDataTask);
            AddIterationTask(checkMonitoredDataTask);
            AddIterationTask(cmdtCliff);
            RemoveTasks(oldTasks);
        }
        /// <summary>
        /// Logs any failure from the handler and rethrows it, so the exception still propagates to
        /// the cliff's caller.
        /// </summary>
        private void HandleCheckMonitoredDataTask(CheckMonitoredDataTask task)
        {
            try
            {
                HandleCheckMonitoredDataTaskNoLog(task);
            }
            catch (Exception x)
            {
                log.Error(x);
                throw;
            }
        }
        private void HandleCheckMonitoredDataTaskNoLog(CheckMonitoredDataTask task)
        {
            // With a null result no sample is added and nothing is dirty, so only a plain
            // sleep-and-reset iteration is queued.
            CheckMonitoredDataResult result = task.GetResult();
            List<Tea2Parameter> dirtyParameters = new List<Tea2Parameter>();
            MonitoredMids monitoredMids = MonitoredMids.Instance;
            if (result != null && result.Results.Count > 0)
            {
                foreach (var param in result.Results)
                {
                    // Single throws unless exactly one history matches both the code and the
                    // binding kind.
                    ParameterHistory history = histories.Single(p => p.Parameter.Id.Code.Equals(param.Key.Id.Code) && CheckStructsNotNull(p.Parameter as Tea2Parameter, param.Key));

                    // Applies only to parameters seen before. An unchanged timestamp triggers a
                    // direct request and a dirty re-check; a new timestamp adds a sample.
                    if (lastReceived.TryGetValue(param.Key.Id, out var lastReceivedValue))
                    {
                        if (lastReceivedValue == param.Value.Time) // last parameter value was not updated with new time
                        {
                            // put parameter to ask if is dirty
                            SendRequest(param.Key.ParameterBinding);
                            dirtyParameters.Add(param.Key);
                        }
                        else if (history.AddSample(param.Value.ValueRecord,
                                     Convert.ToUInt64(monitoredMids.GetMostRecentStartTime(Node.Mid)
                                                          .Subtract(startTime).TotalMilliseconds) + (ulong)param.Value.Time))
                        {
                            progressItems[history.Parameter] = history.LatestChange;
                        }
                    }

                    // The first value for a parameter is always offered as a sample and its
                    // timestamp stored; later values only refresh the stored timestamp here.
                    if (!lastReceived.ContainsKey(param.Key.Id))
                    {
                        // Sample time is the Mid's shared start time minus this task's startTime,
                        // in milliseconds, plus the device time. For example, a shared start 2000
                        // ms after startTime and a device time of 500 give 2500. Only when
                        // AddSample returns true is LatestChange put into progressItems.
                        if (history.AddSample(param.Value.ValueRecord,
                                     Convert.ToUInt64(monitoredMids.GetMostRecentStartTime(Node.Mid)
                                                          .Subtract(startTime).TotalMilliseconds) + (ulong)param.Value.Time))
                        {
                            progressItems[history.Parameter] = history.LatestChange;
                        }
                        lastReceived.Add(param.Key.Id, param.Value.Time);
                    }
                    else
                    {
                        lastReceived[param.Key.Id] = param.Value.Time;
                    }
                }
            }
            if (result != null && result.Errors.Count > 0)
            {
                foreach (var parameterException in result.Errors)
                {
                    ParameterHistory history = histories.Single(p => p.Parameter.Id.Code.Equals(parameterException.Parameter.Id.Code) && CheckStructsNotNull(p.Parameter as Tea2Parameter, parameterException.Parameter as Tea2Parameter));

                    // TryAdd keeps an existing timestamp, so an error only seeds lastReceived for
                    // a parameter never seen before.
                    lastReceived.TryAdd(((Tea2Parameter)history.Parameter).Id, parameterException.Time);

                    if (history.AddSample(parameterException,
                            Convert.ToUInt64(monitoredMids.GetMostRecentStartTime(Node.Mid).Subtract(startTime)
                                                 .TotalMilliseconds) + (ulong)parameterException.Time))
                    {
                        progressItems[history.Parameter] = history.LatestChange;
                    }
                }
            }

            // Add parameters that are known through history but which are not present in result (they never have been asked)
            if (result != null)
            {
                // Histories that have neither a value nor an error in this result are re-checked
                // as dirty, but without a direct request.
                foreach (Tea2Parameter p in histories.Select(h => h.Parameter))
                {
                    if (!result.Results.ContainsKey(p))
                    {
                        if (!result.Errors.Select(e => e.Parameter).Contains(p))
                        {
                            dirtyParameters.Add(p);
                        }
                    }
                }
            }

            // Create a parallel queue of asking for dirty parameters directly
            if (dirtyParameters.Count > 0)
            {
                // A copy is handed to the re-check task, because the local list is cleared next.
                List<Tea2Parameter> parametersToMonitor = new List<Tea2Parameter>(dirtyParameters.Select(p => p));
                dirtyParameters.Clear();

                // Create parallel task set
                ParallelTaskSet parallelTask = new ParallelTaskSet(priority);
                // In a dirty iteration, the full-interval sleeper runs in parallel with a short
                // wait, a check of only the dirty parameters and that check's handler. The
                // sequential wrapper then runs sleeperCliff to start the next regular iteration.
                SequentialTaskSet iterationTask = new SequentialTaskSet(priority);
                SequentialTaskSet dirtyDataTask = new SequentialTaskSet(priority);
                Sleeper sleeper = new Sleeper(DirtySleeperPeriod, priority);
                CheckMonitoredDataTask checkMonitoredDataTask = new CheckMonitoredDataTask(this, parametersToMonitor);
                var cliff = new Cliff<CheckMonitoredDataTask>(checkMonitoredDataTask, HandleCheckMonitoredDirtyDataTask);
                dirtyDataTask.Add(sleeper);
                dirtyDataTask.Add(checkMonitoredDataTask);
                dirtyDataTask.Add(cliff);

                this.sleeper = new Sleeper(monitoringInterval_µS, priority);
                sleeperCliff = new Cliff(this, ResetCheckMonitoreDataTask);
                parallelTask.Add(this.sleeper);
                parallelTask.Add(dirtyDataTask);
                iterationTask.Add(parallelTask);
                iterationTask.Add(sleeperCliff);
                Add(iterationTask);
                // Mark this task to be added to currentIteration list when it is fully evaluated
                parallelDirtyTask = iterationTask;
            }
            else
            {
                // With no dirty parameters, the iteration is only the interval sleep followed by
                // the reset.
                sleeper = new Sleeper(monitoringInterval_µS, priority);
                sleeperCliff = new Cliff(this, ResetCheckMonitoreDataTask);
                AddIterationTask(sleeper);
                AddIterationTask(sleeperCliff);
            }
        }

        /// <summary>
        /// Waits for the global request spacing, then sends with or without synchronization. Any
        /// exception from the send is swallowed, so a failed request does not stop the handler.
        /// </summary>
        public void SendRequest(ParameterBinding binding)
        {
            DelayRequestIfNeeded();

            try
            {
                if (isRequestSynchronizationOn)
                {
                    SendRequestWithSynchronization(binding);
                }
                else
                {
                    SendRequestWithoutSynchronization(binding);
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Static, so the spacing applies across all instances. For example, if the minimum were 50
        /// ms and the last request was 20 ms ago, the thread sleeps 30 ms while holding the lock. A
        /// negative difference, from a clock set back, skips the wait.
        /// </summary>
        private static void DelayRequestIfNeeded()
        {
            // To avoid overflowing the gateway, we need to synchronize all the requests between all the monitors.
            lock (RequestsSyncLock)
            {
                var waitTime = (DateTime.Now - lastSentRequestTime).TotalMilliseconds;
                if (waitTime >= 0 && waitTime < ParameterMonitoring.MinimumTimeBetweenRequests)
                {
                    var requestsDelayDiff = ParameterMonitoring.MinimumTimeBetweenRequests - waitTime;
                    // The cast drops any fraction of a millisecond.
                    System.Threading.Thread.Sleep((int)requestsDelayDiff);
                }

                // Don't use `waitTime` here has because it's been slept on for too long by the time it gets here.
                lastSentRequestTime = DateTime.Now;
            }
        }

        /// <summary>
        /// True when both parameters have a PID struct or both have a PPID struct. This keeps a PID
        /// and a PPID with equal codes apart.
        /// </summary>
        private static bool CheckStructsNotNull(Tea2Parameter historyParameter, Tea2Parameter errorParameter)
        {
            return (historyParameter.ParameterBinding.PidStruct != null && errorParameter.ParameterBinding.PidStruct != null)
                   || (historyParameter.parameterBinding.PpidStruct != null && errorParameter.parameterBinding.PpidStruct != null);
        }

        /// <summary>
        /// Reads the value through the service: a format of 1 selects the string read, any other
        /// format the numeric read. PID is checked before PPID, and a binding with neither sends
        /// nothing.
        /// </summary>
        private void SendRequestWithSynchronization(ParameterBinding binding)
        {
            if (binding.PidStruct != null)
            {
                if (binding.PidStruct.bFormat == 1)
                {
                    Service.ReadStringPid(Node.Mid, binding.PidStruct, comProps, 0);
                }
                else
                {
                    Service.ReadNumericPid(Node.Mid, binding.PidStruct, comProps, 0);
                }
            }
            else if (binding.PpidStruct != null)
            {
                if (binding.PpidStruct.BFormat == 1)
                {
                    Service.ReadStringPpid(Node.Mid, binding.PpidStruct, comProps);
                }
                else
                {
                    Service.ReadNumericPpid(Node.Mid, binding.PpidStruct, comProps);
                }
            }
        }

        /// <summary>
        /// Sends a request for the PID or PPID number only. comProps is passed by reference, so the
        /// service can change the settings seen by later calls and by the ComProps property.
        /// </summary>
        private void SendRequestWithoutSynchronization(ParameterBinding binding)
        {
            if (binding.PidStruct != null)
            {
                Service.SendRequestForPid(Node.Mid, binding.PidStruct.sPIDNumber, ref comProps);
            }
            else if (binding.PpidStruct != null)
            {
                Service.SendRequestForPpid(Node.Mid, binding.PpidStruct.SPPIDNumber, ref comProps);
            }
        }

        internal ulong DirtySleeperPeriod { get; set; }
        

        private void HandleCheckMonitoredDirtyDataTask(CheckMonitoredDataTask task)
        {
            try
            {
                HandleCheckMonitoredDirtyDataTaskNoLog(task);
            }
            catch (Exception x)
            {
                log.Error(x);
                throw;
            }
        }
        /// <summary>
        /// Handles the dirty re-check. A moved timestamp, or a parameter never seen, is sampled as
        /// a fresh value; an unchanged timestamp is sampled as a NoResponseFromMonitorException.
        /// </summary>
        private void HandleCheckMonitoredDirtyDataTaskNoLog(CheckMonitoredDataTask task)
        {
            CheckMonitoredDataResult result = task.GetResult();
            MonitoredMids monitoredMids = MonitoredMids.Instance;
            
            if (result != null && result.Results.Count > 0)
            {
                foreach (var param in result.Results)
                {
                    ParameterHistory history = histories.Single(p => p.Parameter.Id.Code.Equals(param.Key.Id.Code) && CheckStructsNotNull(p.Parameter as Tea2Parameter, param.Key));

                    // See if parameter is really dirty (that is, old and not monitored)
                    if (!lastReceived.TryGetValue(param.Key.Id, out var lastReceivedValue) || (lastReceivedValue != param.Value.Time))
                    {
                        // If not dirty: Save a sample for sure and replace latest sample value as earlier.
                        if (history.AddSample(param.Value.ValueRecord, Convert.ToUInt64(monitoredMids.GetMostRecentStartTime(Node.Mid).Subtract(startTime).TotalMilliseconds) + (ulong)param.Value.Time))
                        {
                            progressItems[history.Parameter] = history.LatestChange;
                        }
                        lastReceived[param.Key.Id] = param.Value.Time;
                    }
                    else
                    {
                        // It is actually dirty, so record that the monitor did not respond
                        string parameterCode;
                        // The message carries the PID number when a PID struct exists, otherwise
                        // the PPID number.
                        if (param.Key.ParameterBinding.PidStruct != null)
                        {
                            parameterCode = param.Key.ParameterBinding.PidStruct.sPIDNumber.ToString();
                        }
                        else
                        {
                            parameterCode = param.Key.ParameterBinding.PpidStruct.SPPIDNumber.ToString();
                        }
                        // Uses the unchanged device time, so the no-response sample is stamped
                        // with the stale value's time.
                        if (history.AddSample(new NoResponseFromMonitorException(parameterCode),
                                Convert.ToUInt64(monitoredMids.GetMostRecentStartTime(Node.Mid).Subtract(startTime)
                                                     .TotalMilliseconds) + (ulong)param.Value.Time))
                        {
                            progressItems[history.Parameter] = history.LatestChange;
                        }
                    }
                }
            }
            if (result != null && result.Errors.Count > 0)
            {
                foreach (var parameterException in result.Errors)
                {
                    ParameterHistory history = histories.Single(p => p.Parameter.Id.Code.Equals(parameterException.Parameter.Id.Code) && CheckStructsNotNull(p.Parameter as Tea2Parameter, parameterException.Parameter as Tea2Parameter));

                    // As in the regular handler, TryAdd leaves an existing timestamp untouched.
                    lastReceived.TryAdd(((Tea2Parameter)history.Parameter).Id, parameterException.Time);

                    if (history.AddSample(parameterException, Convert.ToUInt64(monitoredMids.GetMostRecentStartTime(Node.Mid).Subtract(startTime).TotalMilliseconds) + (ulong)parameterException.Time))
                    {
                        progressItems[history.Parameter] = history.LatestChange;
                    }
                }
            }

            // Set only by a dirty iteration. Adding it now lets the next
            // ResetCheckMonitoreDataTask remove the whole dirty iteration set.
            if (parallelDirtyTask != null)
            {
                currentIteration.Add(parallelDirtyTask);
                parallelDirtyTask = null;
            }
        }

        private void InitiateMonitoring()
        {
            try
            {
                InitiateMonitoringNoLog();
            }
            catch (Exception x)
            {
                log.Error(x);
                throw;
            }
        }
        /// <summary>
        /// The id lists sent to the device come from MonitoredMids after this task's parameters are
        /// registered. They can therefore include parameters that other monitors of the same Mid
        /// registered.
        /// </summary>
        private void InitiateMonitoringNoLog()
        {
            lock (syncObject)
            {
                // Stop has already run, so the device is not started.
                if (isStopped)
                {
                    return;
                }
                List<short> pidIds = new List<short>();
                List<short> ppidIds = new List<short>();
                List<Tea2Parameter> paraClsList = new List<Tea2Parameter>();
                foreach (ParameterHistory parameterHistory in histories)
                {
                    paraClsList.Add((Tea2Parameter)parameterHistory.Parameter);
                }
                // Get MonitoredMids
                MonitoredMids monitoredMids = MonitoredMids.Instance;
                monitoredMids.AddMidToMonitor(Node.Mid, paraClsList);
                foreach (Tea2Parameter item in monitoredMids.ParametersToMonitor(Node.Mid))
                {
                    if (item.ParameterBinding.PidStruct != null)
                    {
                        pidIds.Add(item.ParameterBinding.PidStruct.sPIDNumber);
                    }
                    else if (item.ParameterBinding.PpidStruct != null)
                    {
                        ppidIds.Add(item.ParameterBinding.PpidStruct.SPPIDNumber);
                    }
                    else
                    {
                        // A parameter with neither binding aborts the start before anything is
                        // sent to the device.
                        throw new ArgumentException("Only Pid struct and Ppid struct allowed.");
                    }
                }
                // startTime and the shared start time are equal here. When another
                // ParameterMonitoringTask on the same Mid starts later, the shared time moves and
                // shifts this task's sample times by the difference.
                startTime = DateTime.Now;
                monitoredMids.SetMostRecentStartTime(Node.Mid, startTime);
                Service.StartMonitoringEx(Node.Mid, (short)pidIds.Count, pidIds.ToArray(), (short)ppidIds.Count, ppidIds.ToArray());
            }
        }

        #endregion
        #region overrides
        public override object PopProgressItems()
        {
            try
            {
                return PopProgressItemsNoLog();
            }
            catch (Exception x)
            {
                log.Error(x);
                throw;
            }
        }
        /// <summary>
        /// Hands out a copy and clears the pending samples, so each change is reported once. With
        /// nothing pending it returns null rather than an empty dictionary.
        /// </summary>
        private object PopProgressItemsNoLog()
        {
            if ((progressItems == null) || (progressItems.Count == 0))
            {
                return null;
            }
            Dictionary<IParameter, MonitorSample> result = new Dictionary<IParameter, MonitorSample>();
            foreach (KeyValuePair<IParameter, MonitorSample> entry in progressItems)
            {
                result.Add(entry.Key, entry.Value);
            }
            progressItems.Clear();
            return result;
        }

        /// <summary>
        /// Wraps the tracker's basis-point value, truncated to int.
        /// </summary>
        public override Progress GetProgress()
        {
            return new Progress((int)GetProgressBasisPoints());
        }
        #endregion override
        #region public
        /// <summary>
        /// Unregisters only this task's parameters, and stops device monitoring only once
        /// MonitoredMids no longer contains the Mid. A cancel leaves State to the base evaluation;
        /// a normal stop makes State report Completed.
        /// </summary>
        public void Stop(bool isCancel)
        {
            lock (syncObject)
            {
                isStopped = true;
                MonitoredMids monitoredMids = MonitoredMids.Instance;
                monitoredMids.RemoveMidParameters(Node.Mid, parameters);
                if (!monitoredMids.Contains(Node.Mid))
                {
                    Service.StopMonitoring(Node.Mid);
                }
                if (!isCancel)
                {
                    isStopOrdered = true;
                }
            }
        }

        /// <summary>
        /// Failed rethrows the first recorded exception. Completed, including after a normal Stop,
        /// returns the histories. Any other state gives null.
        /// </summary>
        public ParameterMonitoringResult GetResult()
        {
            if (State == TaskState.Failed)
            {
                Exception exception = GetFirstException();
                AssertNotNull(exception);
                throw exception;
            }
            else if (State == TaskState.Completed)
            {
                return new ParameterMonitoringResult(histories);
            }
            else
            {
                return null;
            }
        }

        public override TaskState State
        {
            get
            {
                if (isStopOrdered)
                {
                    return TaskState.Completed;
                }
                return base.EvaluateState();
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Sample value recorded when a dirty re-check still shows the old timestamp. The message
    /// carries the PID or PPID number.
    /// </summary>
    public class NoResponseFromMonitorException : Exception
    {
        internal NoResponseFromMonitorException(string id)
            : base(
                string.Concat("Parameter: ", id, " did not responde"))
        {
        }
    }
}
