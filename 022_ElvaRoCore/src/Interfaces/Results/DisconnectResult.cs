/*
 * Reports disconnect progress and an optional error, with nothing else to return.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    internal class DisconnectResult : IDisconnectResult
    {
        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }
    }
}
