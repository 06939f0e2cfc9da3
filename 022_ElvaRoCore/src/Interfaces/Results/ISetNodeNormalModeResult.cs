namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of setting normal mode.
/// </summary>
public interface ISetNodeNormalModeResult : IResult
{
}
