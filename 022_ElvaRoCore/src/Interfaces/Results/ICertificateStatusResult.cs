/*
 * Certificate status result; CertStatusInfo is nullable, so callers check it before use.
 */
using ElvaRo.Core.ValueObjects.CertificateHandlerAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface ICertificateStatusResult : IResult
{
  ICertStatusInfo? CertStatusInfo { get; }
}
