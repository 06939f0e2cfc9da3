namespace Sovd.Types.Interfaces;

/// <summary>
/// A certificate signing request taken from the vehicle, passed on to the RA.
/// </summary>
public class CertificateSigningRequest
{
    public CertificateSigningRequest(string requestId, string csr, string rootSubjectKey, string publicKey, string reason,
        string timestamp, string signature, string signatureAlgorithm)
    {
        RequestId = requestId;
        Csr = csr;
        RootSubjectKey = rootSubjectKey;
        PublicKey = publicKey;
        Reason = reason;
        Timestamp = timestamp;
        Signature = signature;
        SignatureAlgorithm = signatureAlgorithm;
    }

    public string RequestId { get; }
    public string Csr { get; }
    public string RootSubjectKey { get; }
    public string PublicKey { get; }
    public string Reason { get; }
    public string Timestamp { get; }
    public string Signature { get; }
    public string SignatureAlgorithm { get; }
}

/// <summary>
/// A certificate chain that the RA issued for a request.
/// </summary>
public class IssuedCertificate
{
    public IssuedCertificate(string requestId, string certificateChain)
    {
        RequestId = requestId;
        CertificateData = certificateChain;
    }

    public string RequestId { get; }
    public string CertificateData { get; }
}

/// <summary>
/// The vehicle's feedback on installing one certificate, passed on to the RA.
/// </summary>
public class CertificateInstallationResult
{
    public CertificateInstallationResult(string requestId, string serialNumber, string authorityKey, string signature,
        string signatureAlgorithm, int acknowledgementResult)
    {
        RequestId = requestId;
        SerialNumber = serialNumber;
        AuthorityKey = authorityKey;
        Signature = signature;
        SignatureAlgorithm = signatureAlgorithm;
        AcknowledgementResult = acknowledgementResult;
    }

    public string RequestId { get; }
    public string SerialNumber { get; }
    public string AuthorityKey { get; }
    public string Signature { get; }
    public string SignatureAlgorithm { get; }
    public int AcknowledgementResult { get; }
}

/// <summary>
/// The RA's acknowledgement of one installed certificate.
/// </summary>
public class CertificateAcknowledgementItem
{
    public CertificateAcknowledgementItem(string? requestId, int? timeUntilRenewalCheckInSeconds)
    {
        RequestId = requestId;
        TimeUntilRenewalCheckInSeconds = timeUntilRenewalCheckInSeconds;
    }

    public string? RequestId { get; }
    public int? TimeUntilRenewalCheckInSeconds { get; }
}
