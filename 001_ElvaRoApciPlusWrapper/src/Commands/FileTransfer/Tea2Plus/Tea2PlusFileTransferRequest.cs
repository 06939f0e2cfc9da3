using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.FileTransfer.Tea2Plus;

/// <summary>
/// Transfers the files of the specification to or from one Tea2Plus node.
/// </summary>
public class Tea2PlusFileTransferRequest : IRequest<ITea2PlusFileTransferResponse>
{
    public required IConnection Connection { get; set; }

    public int Priority { get; set; }

    public bool AbortOnFileError { get; set; }

    public ITea2PlusNode? Node { get; set; }

    public IFileTransferSpecification? Specification { get; set; }

    public IFileTransferControl? Control { get; set; }
}
