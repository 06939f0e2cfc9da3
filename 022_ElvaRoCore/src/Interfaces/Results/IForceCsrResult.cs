namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Result of forcing CSR (Certificate Signing Request).
/// </summary>
public interface IForceCsrResult : IResult
{
  /// <summary>
  /// The value is an integer progress indication for the request.
  /// </summary>
  int CsrProgress { get; }
}
