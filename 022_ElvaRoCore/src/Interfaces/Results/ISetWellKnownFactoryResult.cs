namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of a SOVD factory config change.
/// </summary>
public interface ISetWellKnownFactoryResult : IResult
{
}
