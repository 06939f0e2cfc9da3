namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of a broadcast change.
/// </summary>
public interface ISetBroadcastResult : IResult
{
}
