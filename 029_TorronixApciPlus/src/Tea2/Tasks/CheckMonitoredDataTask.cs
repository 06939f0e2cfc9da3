/*
 * Polls the APCI service once for each given parameter of a monitoring task and collects what
 * comes back. Execute picks the service call from the parameter's binding (PID or PPID) and its
 * data format (string or numeric). It writes each value into a clone of the parameter's value
 * record with the returned timestamp, and records failures instead of stopping. GetResult hands
 * values and errors out together. Service, node and priority all come from the owning
 * ParameterMonitoringTask, which is also asked to resend its request when a read reports no more
 * data.
 */
using System;
using System.Collections.Generic;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    class CheckMonitoredDataTask : Architecture.Tasks.Task
    {
        private readonly List<Tea2Parameter> parameters;
        private readonly ParameterMonitoringTask monitoringTask;
        /// <summary>
        /// Dictionary.Add throws on a parameter equal to one already stored. Because that Add runs
        /// inside Execute's try blocks, a repeated parameter ends up as an error entry rather than
        /// a second value.
        /// </summary>
        private readonly Dictionary<Tea2Parameter, MonitoredValueAndTime> monitoredDataResult = new Dictionary<Tea2Parameter, MonitoredValueAndTime>();
        private readonly List<ParameterMonitoringException> exceptions = new List<ParameterMonitoringException>();

        /// <summary>
        /// Takes its priority from the monitoring task. The parameter list is kept by reference and
        /// read only when Execute runs.
        /// </summary>
        public CheckMonitoredDataTask(ParameterMonitoringTask monitoringTask, List<Tea2Parameter> parameters)
            : base(monitoringTask.Priority)
        {
            this.monitoringTask = monitoringTask;
            this.parameters = parameters;
        }

        private IApciService Service { get { return monitoringTask.Service; } }
        private ComProps ComProps { get { return monitoringTask.ComProps; } }
        private Tea2Node Node { get { return monitoringTask.Node; } }

        public override void Execute()
        {
            foreach (var parameter in parameters)
            {
                // Reset for each parameter, so an error is logged with 0 unless the service call
                // had already written the out value before throwing.
                long timeStamp = 0;
                // A PID binding wins over a PPID binding, and a parameter with neither gets no
                // value and no error.
                if (parameter.ParameterBinding.PidStruct != null)
                {
                    // Pid || Pid from PpidStruct: data is string or numeric
                    if (parameter.ParameterBinding.PidStruct.bFormat == 1)
                    {
                        // A format of exactly 1 is the only string case; any other bFormat (or
                        // BFormat for PPIDs below) is read as numeric.
                        try
                        {
                            var res = Service.CheckMonitoredStringPid(Node.Mid, parameter.ParameterBinding.PidStruct, out timeStamp);
                            AddStringResult(parameter, res, timeStamp);
                        }
                        catch (Exception e)
                        {
                            AddException(parameter, timeStamp, e);
                        }
                    }
                    else // numeric
                    {
                        try
                        {
                            var res = Service.CheckMonitoredNumericPid(Node.Mid, parameter.ParameterBinding.PidStruct, out timeStamp);
                            AddNumericResult(parameter, res, timeStamp);
                        }
                        catch (Exception ex)
                        {
                            AddException(parameter, timeStamp, ex);
                        }
                    }
                }
                else
                if (parameter.ParameterBinding.PpidStruct != null)
                {
                    // Ppid: data is string or numeric
                    if (parameter.ParameterBinding.PpidStruct.BFormat == 1)
                    {
                        try
                        {
                            var res = Service.CheckMonitoredStringPpid(Node.Mid, parameter.ParameterBinding.PpidStruct,
                                                                       out timeStamp);
                            AddStringResult(parameter, res, timeStamp);
                        }
                        catch (Exception e)
                        {
                            AddException(parameter, timeStamp, e);
                        }
                    }
                    else
                    {
                        try
                        {
                            var res = Service.CheckMonitoredNumericPpid(Node.Mid, parameter.ParameterBinding.PpidStruct,
                                                                       out timeStamp);
                            AddNumericResult(parameter, res, timeStamp);
                        }
                        catch (Exception e)
                        {
                            AddException(parameter, timeStamp, e);
                        }
                    }
                }
            }
            // Marked completed even when every read failed, so callers learn of failures only
            // through GetResult.
            Set(TaskState.Completed);
        }

        /// <summary>
        /// An ApciException with ReturnCode.NoMoreData is not recorded: the parameter gets neither
        /// value nor error this round, and the monitoring task resends its request for that
        /// binding. Any other exception becomes a ParameterMonitoringException carrying the
        /// parameter and timestamp. That includes non-APCI ones such as a failed cast or duplicate
        /// key from the Add helpers.
        /// </summary>
        private void AddException(Tea2Parameter parameter, long time, Exception apciException)
        {
            var ae = apciException as ApciException;
            if (ae != null)
            {
                if (ae.ReturnCode != ReturnCode.NoMoreData)
                    exceptions.Add(new ParameterMonitoringException(parameter, apciException, time));
                else
                    monitoringTask.SendRequest(parameter.ParameterBinding);// go back to original state
            }
            else
                exceptions.Add(new ParameterMonitoringException(parameter, apciException, time)); 
        }

        /// <summary>
        /// Meant to be read after Execute; before that, the dictionary and list handed over are
        /// still empty.
        /// </summary>
        public CheckMonitoredDataResult GetResult()
        {
            return new CheckMonitoredDataResult(monitoredDataResult, exceptions);
        }

        /// <summary>
        /// Writes the samples through IHaveStorage into a clone of the parameter's value record and
        /// stores that clone, not parameter.Value, with the timestamp.
        /// </summary>
        private void AddNumericResult(Tea2Parameter parameter, double[] result, long time)
        {
            var format = (IHaveStorage)parameter.Value.Clone();
            format.SetValue(result);
            monitoredDataResult.Add(parameter, new MonitoredValueAndTime(format as ValueRecord.ValueRecord, time));
        }

        /// <summary>
        /// The cast throws InvalidCastException when the clone is not a StringRecord, which
        /// Execute's catch turns into an error entry.
        /// </summary>
        private void AddStringResult(Tea2Parameter parameter, string result, long time)
        {
            var format = (StringRecord)parameter.Value.Clone();
            format.SetValue(result);
            monitoredDataResult.Add(parameter, new MonitoredValueAndTime(format, time));
        }
    }



    /// <summary>
    /// Pairs one read value record with the raw timestamp the service returned for it.
    /// </summary>
    class MonitoredValueAndTime
    {
        public MonitoredValueAndTime(ValueRecord.ValueRecord valueRecord, long time)
        {
            ValueRecord = valueRecord;
            Time = time;
        }
        public ValueRecord.ValueRecord ValueRecord { get; internal set; }
        public long Time { get; internal set; }
    }

    /// <summary>
    /// Values by parameter plus the list of monitoring exceptions, in the shared
    /// results-with-errors container.
    /// </summary>
    class CheckMonitoredDataResult : GenericResultsDictionaryWithErrors<Tea2Parameter, MonitoredValueAndTime, ParameterMonitoringException>
    {
        public CheckMonitoredDataResult(Dictionary<Tea2Parameter, MonitoredValueAndTime> results, List<ParameterMonitoringException> errors)
            : base(results, errors) { }
    }
}
