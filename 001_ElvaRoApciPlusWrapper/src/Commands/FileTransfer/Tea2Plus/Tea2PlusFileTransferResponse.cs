using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.FileTransfer.Tea2Plus;

public class Tea2PlusFileTransferResponse : ITea2PlusFileTransferResponse
{
    public uint Progress { get; set; }

    public bool? Cancelled { get; set; }

    public ApciPlusWrapperException? Error { get; set; }

    /// <summary>
    /// One result per transferred entity; null until assigned despite the non-nullable type.
    /// </summary>
    public IReadOnlyList<IFileTransferEntityResult> Results { get; set; } = null!;
}
