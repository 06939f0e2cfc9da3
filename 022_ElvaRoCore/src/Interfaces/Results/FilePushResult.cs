/*
 * Reports push progress, an error, and an update package id that only code in this assembly may
 * set.
 */
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class FilePushResult : IFilePushResult
{
    public uint Progress { get; set; }

    public ExceptionBase Error { get; set; }

    public string UpdatePackageId { get; internal set; }
}
