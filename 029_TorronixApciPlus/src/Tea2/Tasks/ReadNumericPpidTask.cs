/*
 * Reads one numeric PPID value as a task. Execute fetches the array through ReadNumericPpid, wraps
 * it in a PpidParameter sized by the array length, reports it to the parent and completes. On
 * failure it stores a ParameterException, which GetResult rethrows. Progress jumps from 0 to 100
 * when the task finishes either way.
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
    /// Class for obtaining numeric PPID parameter by task
    /// </summary>
    class ReadNumericPpidTask : Task
    {
        private readonly IApciService service;
        private readonly ComProps comProps;
        private readonly string pCode;
        private readonly ParameterData pData;
        private readonly IGlobalData globalData;
        private readonly IReportParameter parent;
        /// <summary>
        /// Set only by a successful Execute; null otherwise.
        /// </summary>
        private Tea2Parameter parameter;
        public ReadNumericPpidTask(IApciService service, ComProps comProps, string pCode, ParameterData pData, IGlobalData globalData, IReportParameter parent,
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
                // Unlike the PID read, this call takes no trailing numeric argument. The Mid from
                // the binding's tuple selects the node.
                double[] o = service.ReadNumericPpid(pData.ParameterBinding.MidMswDst1Tuple.Mid, pData.ParameterBinding.PpidStruct, comProps);
                parameter = new PpidParameter(pCode, pData.ParameterBinding, pData.Caption, pData.Description, globalData, o.Length);
                parameter.SetValue(o);
                // Reporting comes before Set(Completed), so the parent already holds the parameter
                // when completion is seen.
                parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                // Any exception in the try block, including one from parent.Add, becomes a
                // ParameterException keyed by node Mid and pCode. In that case the parameter field
                // may already be set.
                Set(new ParameterException(new Tea2NodeId(pData.ParameterBinding.MidMswDst1Tuple.Mid), new Tea2ParameterId(pCode), ex));
            }
        }

        public override Progress GetProgress()
        {
            return new Progress(State == TaskState.Completed || State == TaskState.Failed ? 100 : 0);
        }

        public Tea2Parameter GetResult()
        {
            // A failed task rethrows its stored exception instead of returning.
            if (Exception != null)
                throw Exception;
            return parameter;
        }
    }
}
