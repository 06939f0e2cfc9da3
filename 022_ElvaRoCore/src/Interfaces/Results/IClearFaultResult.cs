namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Progress and error of clearing faults.
/// </summary>
public interface IClearFaultResult : IResult
{
}
