/*
 * A task that writes a string value through IApciService for a parameter identified by its
 * ParameterStruct rather than a PPID. Unlike the PPID write tasks, it applies no length check
 * before the call. On success, the parameter is reported to parent and the task completes. On
 * failure, the exception is wrapped with the parameter code and node and passed to Set.
 */
using System;
using System.Text;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Error;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2.Tasks
{
    internal class WriteStringParameterTask : Task
    {
        readonly IApciService apciService;
        readonly string parameterCode;
        readonly Tea2Parameter parameter;
        /// <summary>
        /// Not readonly because it is passed by ref, which C# forbids for readonly fields outside a
        /// constructor.
        /// </summary>
        ComProps comProps;
        readonly StringBuilder value;
        /// <summary>
        /// Passed by ref for the same reason as comProps, so any change the service makes to it
        /// lands in this field.
        /// </summary>
        ApciWrapper.Apci.Fingerprint fingerprint;
        readonly IReportParameter parent;

        internal WriteStringParameterTask(IApciService apciService, ComProps comProps, string parameterCode, Tea2Parameter parameter, StringBuilder value, ApciWrapper.Apci.Fingerprint fingerprint, IReportParameter parent, int priority)
            : base(priority)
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
                ApciWrapper.Apci.Fingerprint localFingerPrint;
                apciService.WriteStringParameter(parameter.ParameterBinding.ParameterStruct, ref comProps, value, ref fingerprint, out localFingerPrint);
                parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                // The node id comes from the binding's Mid, even though the write itself used
                // ParameterStruct.
                var nodeId = new Tea2NodeId(parameter.ParameterBinding.MidMswDst1Tuple.Mid);
                Set(new ParameterNodeException(new Tea2ParameterId(parameterCode), nodeId, ex));
            }
        }




        public override Progress GetProgress()
        {
            // Same all-or-nothing progress as the other write tasks.
            return new Progress(State == TaskState.Completed || State == TaskState.Failed ? 100 : 0);
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <exception cref="Exception">(!!!)</exception>
        public Tea2Parameter GetResult()
        {
            if (Exception != null) throw Exception;
            return parameter;
        }

    }
}
