namespace ElvaRo.Infrastructure.Interfaces.Fido;

/// <summary>
/// Adds no members to IDownloadStrategy; only the type itself differs.
/// </summary>
internal interface IUrlDownloadStrategy : IDownloadStrategy
{
}
