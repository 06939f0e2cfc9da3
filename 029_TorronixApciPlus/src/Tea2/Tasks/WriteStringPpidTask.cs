/*
 * A task that programs a string into a PPID through IApciService, sized by the StringBuilder's
 * character count. It reuses WriteNumericPpidTask.CheckLengthIsOk, so strings longer than 13
 * characters fail before any call is made. On success, the parameter is reported to parent and the
 * task completes. On failure, the exception is wrapped with the parameter code and node and passed
 * to Set.
 */
using System;
using System.Text;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;


namespace Torronix.ApciPlus.Tea2.Tasks
{
    internal class WriteStringPpidTask : Task
    {
        readonly IApciService apciService;
        readonly string parameterCode;
        readonly Tea2Parameter parameter;
        /// <summary>
        /// Readonly here because it is passed to the service by value, not by ref.
        /// </summary>
        readonly ComProps comProps;
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(WriteStringPpidTask)));
        readonly StringBuilder value;
        readonly IReportParameter parent;

        public WriteStringPpidTask(IApciService apciService, ComProps comProps, string parameterCode, Tea2Parameter parameter, StringBuilder value, IReportParameter parent, int priority)
            : base(priority)
        {
            this.apciService = apciService;
            this.parameterCode = parameterCode;
            this.parameter = parameter;
            this.comProps = comProps;
            this.value = value;
            this.parent = parent;
        }

        /// <summary>
        /// Executes the process.
        /// </summary>
        public override void Execute()
        {
            try
            {
                // Lengths above 255 are capped at 255 before the cast, so they still fail the
                // 13-byte check.
                var numberOfBytes = (byte)Math.Min(value.Length, byte.MaxValue);
                // For example, a 10-character value passes with a count of 10. A 14-character
                // value throws and is caught below like a failed write.
                WriteNumericPpidTask.CheckLengthIsOk(numberOfBytes, Log);
                // The count is in characters, not encoded bytes; the value and the count are
                // passed together.
                apciService.ProgramStringPpid(parameter.ParameterBinding.MidMswDst1Tuple.Mid,
                                    parameter.ParameterBinding.PpidStruct, value, numberOfBytes, comProps);
                // Reached only after the write returns without throwing.
                parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                var nodeId = new Tea2NodeId(parameter.ParameterBinding.MidMswDst1Tuple.Mid);
                Set(new ParameterNodeException(new Tea2ParameterId(parameterCode), nodeId, ex));
            }
        }

        public override Progress GetProgress()
        {
            return new Progress(State == TaskState.Completed || State == TaskState.Failed ? 100 : 0);
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <exception cref="Exception">(!!!)</exception>
        public Tea2Parameter GetResult()
        {
            // A failed task throws its stored Exception instead of returning the parameter.
            if (Exception != null) throw Exception;
            return parameter;
        }
    }
}
