/*
 * Names a file reference, the caller, and a byte offset to resume from.
 */
namespace ElvaRo.Infrastructure.Domain.Fido.RestFido;

internal class DownloadFileRequest
{
    public string FileReferenceId { get; set; }

    public string Caller { get; set; }

    public int ResumeByte { get; set; }
}
