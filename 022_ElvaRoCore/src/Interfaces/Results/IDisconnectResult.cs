namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of a disconnect.
/// </summary>
public interface IDisconnectResult : IResult
{
}
