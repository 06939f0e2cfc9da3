using ElvaRo.Core.ValueObjects.NodeAggregate;
using Sovd.Types;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sovd.Types.Interfaces;

/// <summary>
/// Covers the certificate round trip with the RA: signing the CSRs first, then reporting per-ECU
/// installation results back.
/// </summary>
public interface ISovdCertificateOperationsService
{
    /// <summary>
    /// Bulk CSR sign at the RA.
    /// </summary>
    Task<IReadOnlyList<IssuedCertificate>> RequestCertificatesAsync(
        IChassisIdentifier chassisIdentifier,
        IReadOnlyList<CertificateSigningRequest> csrItems,
        string accessToken);

    /// <summary>
    /// Confirm certificate installation per ECU.
    /// </summary>
    Task<IReadOnlyList<CertificateAcknowledgementItem>> AcknowledgeCertificatesAsync(
        IChassisIdentifier chassisIdentifier,
        IReadOnlyList<CertificateInstallationResult> installationResults);
}
