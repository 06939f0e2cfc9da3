/*
 * Reports an optional IP string along with progress and an optional error.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class DoipEntityResult : IDoipEntityResult
{
    public string? Ip { get; set; }

    public uint Progress { get; set; }

    public ExceptionBase? Error { get; set; }
}
