/*
 * Reports normal-mode progress and an optional error; it carries no further data.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class SetNodeNormalModeResult : ISetNodeNormalModeResult
    {
        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }
    }
}
