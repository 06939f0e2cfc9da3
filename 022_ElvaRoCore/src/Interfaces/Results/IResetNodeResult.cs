namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of resetting nodes.
/// </summary>
public interface IResetNodeResult : IResult
{
}
