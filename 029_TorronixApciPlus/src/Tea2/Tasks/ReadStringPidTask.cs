/*
 * Reads one string PID value as a task. Execute fetches the string, builds a PidParameter whose
 * size is the string length, sets the value, reports it to the parent and completes. Any failure
 * is stored as a ParameterException for GetResult to rethrow.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Architecture.Entities;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    /// <summary>
    /// Class for obtaining strring PID parameter by task
    /// </summary>
    class ReadStringPidTask : Task
    {
        private readonly IApciService service;
        private readonly ComProps comProps;
        private readonly string pCode;
        private readonly ParameterData pData;
        private readonly IGlobalData globalData;
        private readonly IReportParameter parent;
        /// <summary>
        /// Holds the built parameter after success; otherwise null.
        /// </summary>
        private Tea2Parameter parameter;
        public ReadStringPidTask(IApciService service, ComProps comProps, string pCode, ParameterData pData, IGlobalData globalData, IReportParameter parent, int priority) : base(priority)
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
                // The final argument 0 is passed just as in the numeric PID read. The node comes
                // from the binding tuple's Mid.
                string stringValue = service.ReadStringPid(pData.ParameterBinding.MidMswDst1Tuple.Mid, pData.ParameterBinding.PidStruct, comProps, 0);
                // The size comes from the string length, so a null string throws here and ends up
                // in the catch.
                parameter = new PidParameter(pCode, pData.ParameterBinding, pData.Caption, pData.Description, globalData, stringValue.Length);
                parameter.SetValue(stringValue);
                parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                // The exception records the node Mid and pCode alongside the original cause.
                Set(new ParameterException(new Tea2NodeId(pData.ParameterBinding.MidMswDst1Tuple.Mid), new Tea2ParameterId(pCode), ex));
            }
        }

        public override Progress GetProgress()
        {
            // Progress is binary: 0 before the end, 100 once completed or failed.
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
