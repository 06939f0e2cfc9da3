namespace ElvaRo.Infrastructure.Interfaces.Fido;

/// <summary>
/// Files named by a FIDO id, fetched through the SOAP service.
/// </summary>
internal interface ISoapDownloadStrategy : IDownloadStrategy
{
}
