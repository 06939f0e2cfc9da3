/*
 * Reports session-pump progress and an optional error; it carries no further data.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    internal class ExecuteSessionPumpResult : IExecuteSessionPumpResult
    {
        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }
    }
}
