/*
 * Reads one string PPID value as a task. Execute fetches the string, wraps it in a PpidParameter,
 * sets the value, reports it to the parent and marks completion. Otherwise it stores a
 * ParameterException, which GetResult rethrows to its caller.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Tea2.DataSource;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Architecture.Entities;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    /// <summary>
    /// Class for obtaining strring PPID parameter by task
    /// </summary>
    class ReadStringPpidTask : Task
    {

        private readonly IApciService service;
        private readonly ComProps comProps;
        private readonly string pCode;
        private readonly ParameterData pData;
        private readonly IGlobalData globalData;
        private readonly IReportParameter parent;
        /// <summary>
        /// Null until a successful Execute assigns it.
        /// </summary>
        private Tea2Parameter parameter;
        public ReadStringPpidTask(IApciService service, ComProps comProps, string pCode, ParameterData pData, IGlobalData globalData,
            IReportParameter parent, int priority) : base(priority)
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
                // Like the numeric PPID read, this call has no trailing numeric argument. The node
                // is the Mid of the binding's tuple.
                string stringValue = service.ReadStringPpid(pData.ParameterBinding.MidMswDst1Tuple.Mid, pData.ParameterBinding.PpidStruct, comProps);
                // Unlike the numeric PPID and the string PID tasks, this PpidParameter is built
                // with no length argument.
                parameter = new PpidParameter(pCode, pData.ParameterBinding, pData.Caption, pData.Description, globalData);
                parameter.SetValue(stringValue);
                // The value is set before the parent sees the parameter, and completion is
                // signalled only afterwards.
                parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                // Wraps any failure in the try block with the node Mid and pCode.
                Set(new ParameterException(new Tea2NodeId(pData.ParameterBinding.MidMswDst1Tuple.Mid), new Tea2ParameterId(pCode), ex));
            }
        }

        public override Progress GetProgress()
        {
            // 100 once completed or failed; 0 otherwise.
            return new Progress(State == TaskState.Completed || State == TaskState.Failed ? 100 : 0);
        }

        public Tea2Parameter GetResult()
        {
            // The stored failure takes precedence over any partially built parameter.
            if (Exception != null)
                throw Exception;
            return parameter;
        }
    }
}
