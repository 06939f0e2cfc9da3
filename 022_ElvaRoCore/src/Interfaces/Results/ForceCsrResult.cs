/*
 * Reports progress, an error, and an int CSR progress that only this assembly can set.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class ForceCsrResult : IForceCsrResult
{
    public uint Progress { get; set; }

    public ExceptionBase Error { get; set; }

    public int CsrProgress { get; internal set; }
}
