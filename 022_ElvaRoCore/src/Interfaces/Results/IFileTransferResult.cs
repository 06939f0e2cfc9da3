namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of a file transfer.
/// </summary>
public interface IFileTransferResult : IResult
{
}
