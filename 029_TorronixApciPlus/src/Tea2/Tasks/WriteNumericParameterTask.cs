/*
 * Writes one numeric parameter value to a node in a single synchronous call and, on success,
 * reports the written parameter to its parent. Any failure becomes a ParameterNodeException naming
 * the parameter code and the node's mid, and GetResult rethrows it.
 */
using System;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Error;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    internal class WriteNumericParameterTask : Task
    {

        private readonly IApciService apciService;
        private readonly string parameterCode;
        private readonly Tea2Parameter parameter;
        private ComProps comProps;
        private readonly double[] value;
        /// <summary>
        /// Passed by ref to the service together with comProps, so the write call may change both;
        /// that is why neither field is readonly.
        /// </summary>
        private ApciWrapper.Apci.Fingerprint fingerprint;
        private readonly IReportParameter parent;

        internal WriteNumericParameterTask(IApciService apciService, ComProps comProps, string parameterCode, Tea2Parameter parameter, double[] value, ApciWrapper.Apci.Fingerprint fingerprint, IReportParameter parent, int priority) : base(priority)
        {
            this.apciService = apciService;
            this.parameterCode = parameterCode;
            this.parameter = parameter;
            this.comProps = comProps;
            this.value = value;
            this.fingerprint = fingerprint;
            this.parent = parent;
        }

        public override void Execute()
        {
            try
            {
                apciService.WriteNumericParameter(parameter.ParameterBinding.ParameterStruct, ref comProps, value, ref fingerprint, out _);
                // The parameter is reported only after the write returns normally. An exception
                // from parent.Add is caught below in the same way as a write failure.
                parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception e)
            {
                // The node id is built from the mid in the parameter's binding, since the task
                // holds no node object.
                Tea2NodeId nodeId = new Tea2NodeId(parameter.ParameterBinding.MidMswDst1Tuple.Mid);
                Set(new ParameterNodeException(new Tea2ParameterId(parameterCode), nodeId, e));
            }
        }

        public override Progress GetProgress()
        {
            // There is no partial progress: it is 0 until the task has completed or failed, and
            // 100 after that.
            return new Progress((State == TaskState.Completed || State == TaskState.Failed) ? 100 : 0);
        }

        public Tea2Parameter GetResult()
        {
            if (Exception != null)
            {
                throw Exception;
            }
            return parameter;
        }
    }
}
