namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of a SOVD time set.
/// </summary>
public interface ISetTimeResult : IResult
{
}
