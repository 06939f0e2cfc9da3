namespace ElvaRo.Core.ValueObjects.CertificateHandlerAggregate;

using System.Collections.Generic;

/// <summary>
/// Represents the status information for a certificate.
/// </summary>
public interface ICertStatusInfo
{
    /// <summary>
    /// serial number of the memory card using
    /// </summary>
    public string Id { get; }

    /// <summary>
    /// Gets the version.
    /// </summary>
    public string Version { get; }

    /// <summary>
    /// information about each certificate 
    /// </summary>
    public IReadOnlyList<ICertStatusDetails> Data { get; }
}
