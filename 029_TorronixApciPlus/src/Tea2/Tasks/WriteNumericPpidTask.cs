/*
 * A task that programs numeric values into a PPID through IApciService. Execute works out the byte
 * count, rejects counts above 13, and sends the write. It then reports the parameter to parent and
 * marks itself Completed. Any exception along the way, including one from the length check, is
 * wrapped in a ParameterNodeException with the parameter code and node and handed to Set.
 * GetResult returns the parameter, or throws the task's Exception when one is set.
 */
using System;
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
    internal class WriteNumericPpidTask : Task
    {
        readonly IApciService apciService;
        readonly string parameterCode;
        readonly Tea2Parameter parameter;
        ComProps comProps;
        readonly double[] value;
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(WriteNumericPpidTask)));
        readonly IReportParameter parent;

        public WriteNumericPpidTask(IApciService apciService, ComProps comProps, string parameterCode, Tea2Parameter parameter, double[] value, IReportParameter parent, int priority)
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
                var numberOfBytes = GetNumberOfBytes();
                CheckLengthIsOk(numberOfBytes, Log);
                apciService.ProgramNumericPpid(parameter.ParameterBinding.MidMswDst1Tuple.Mid,
                                    parameter.ParameterBinding.PpidStruct, numberOfBytes,
                                    value, comProps);
                // Reached only when the write returned without throwing, so parent never hears of
                // failed writes.
                parent.Add(parameter);
                Set(TaskState.Completed);
            }
            catch (Exception ex)
            {
                var nodeId = new Tea2NodeId(parameter.ParameterBinding.MidMswDst1Tuple.Mid);
                Set(new ParameterNodeException(new Tea2ParameterId(parameterCode), nodeId, ex));
            }
        }

        internal static void CheckLengthIsOk(byte numberOfBytes, BothLogs log)
        {
            // The limit is inclusive: 13 bytes pass and 14 throw. log.Error returns the exception,
            // which is then thrown.
            if (numberOfBytes > 13)
            {
                throw log.Error(new Exception("Maximum value length to write a PPID is 13 bytes."));
            }
        }

        private byte GetNumberOfBytes()
        {
            // Format 0 sizes the write by the parameter value's DataSize. The one exception is
            // PPID number 250 on Mid 140, which is fixed at 3 bytes.
            if (parameter.ParameterBinding.PpidStruct.BFormat == 0)
            {
                if (parameter.ParameterBinding.PpidStruct.SPPIDNumber == 250 &&
                    parameter.ParameterBinding.MidMswDst1Tuple.Mid == 140) return 3;
                return (byte) parameter.Value.DataSize;
            }
            else if (parameter.ParameterBinding.PpidStruct.BFormat == 2)
            {
                // Format 2 uses one byte per array element, so four doubles give 4. Any other
                // format gives 0, which passes the length check.
                return (byte)value.Length;
            }
            return 0;

        }

        public override Progress GetProgress()
        {
            // Progress is all or nothing: 100 once the task has completed or failed, and 0
            // otherwise.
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
