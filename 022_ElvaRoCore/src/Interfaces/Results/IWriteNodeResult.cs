namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of writing a node.
/// </summary>
public interface IWriteNodeResult : IResult
{
}
