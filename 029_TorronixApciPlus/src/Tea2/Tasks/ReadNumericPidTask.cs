/*
 * Reads one numeric PID value from a node as a task and reports it to a parent collector. Execute
 * reads an array, builds a PidParameter sized to the array length, stores the values, hands the
 * parameter to the parent and marks the task completed. Any failure is stored as a
 * ParameterException instead, and GetResult rethrows it later.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Architecture.Entities;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    /// <summary>
    /// Class for obtaining numeric PID parameter by task, id est asynchronously
    /// </summary>
    class ReadNumericPidTask : Task
    {
        private readonly IApciService service;
        private readonly ComProps comProps;
        private readonly string pCode;
        private readonly ParameterData pData;
        private readonly IGlobalData globalData;
        private readonly IReportParameter parent;
        /// <summary>
        /// Stays null until Execute builds it, so GetResult returns null before a run.
        /// </summary>
        private Tea2Parameter parameter;
        public ReadNumericPidTask(IApciService service, ComProps comProps, string pCode, ParameterData pData, IGlobalData globalData, IReportParameter parent,
            int priority) : base(priority)
        {
            this.service = service;
            this.comProps = comProps;
            this.pCode = pCode;
            this.pData = pData;
            this.globalData = globalData;
            this.parent = parent;
        }
        public override void Execute()
        {
            try
            {
                // The node is addressed by the Mid of the binding's tuple.
                double[] o = service.ReadNumericPid(pData.ParameterBinding.MidMswDst1Tuple.Mid, pData.ParameterBinding.PidStruct, comProps, 0);
                parameter = new PidParameter(pCode, pData.ParameterBinding, pData.Caption, pData.Description, globalData, o.Length);
                parameter.SetValue(o);
                // The parent receives the parameter only after its value is set, and before the
                // state becomes Completed.
                parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                // Failures from the read, the construction and the parent call all land here. Each
                // is tagged with the node Mid and pCode.
                Set(new ParameterException(new Tea2NodeId(pData.ParameterBinding.MidMswDst1Tuple.Mid), new Tea2ParameterId(pCode), ex));
            }
        }

        public override Progress GetProgress()
        {
            // Progress is all or nothing: 0 while pending or running, 100 once completed or
            // failed.
            return new Progress(State == TaskState.Completed || State == TaskState.Failed ? 100 : 0);
        }

        public Tea2Parameter GetResult()
        {
            if (Exception != null)
                throw Exception;
            return parameter;
        }
    }
}
