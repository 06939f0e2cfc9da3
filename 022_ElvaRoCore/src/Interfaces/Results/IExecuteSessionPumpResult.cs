namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of a session pump run.
/// </summary>
public interface IExecuteSessionPumpResult : IResult
{
}
