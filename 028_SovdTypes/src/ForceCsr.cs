/*
 * Defines the Newtonsoft.Json shapes for the vehicle certificate exchange. These cover forced CSR
 * responses for all ECUs or for one ECU, a bulk certificate installation request with
 * per-certificate feedback, and the RA acknowledgement request and its response. Each JsonProperty
 * string fixes the snake_case key on the wire, so renaming a C# property leaves the JSON
 * unchanged, but editing an attribute string changes it. CSR responses nest from ECU to tenants to
 * response to CSR list to CSR, and request_id appears in CSRs, install items, feedback items and
 * acknowledgements.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Sovd.Types;

/// <summary>
/// Response of forcing CSR generation on all ECUs.
/// </summary>
public class ForceCsrAllResponse
{
    /// <summary>
    /// Nullable: when the ecus key is absent, the list stays null rather than empty.
    /// </summary>
    [JsonProperty("ecus")]
    public ICollection<EcuEntry>? Ecus { get; set; }
}

/// <summary>
/// Response of forcing CSR generation on one ECU.
/// </summary>
public class ForceCsrForEcuResponse
{
    /// <summary>
    /// default! only satisfies the compiler; a response without this key leaves Ecu null.
    /// </summary>
    [JsonProperty("ecu")]
    public string Ecu { get; set; } = default!;

    [JsonProperty("tenants")]
    public ICollection<TenantEntry>? Tenants { get; set; }
}

/// <summary>
/// One entry of the all-ECU response, with the same shape as the single-ECU response.
/// </summary>
public class EcuEntry
{
    [JsonProperty("ecu")]
    public string Ecu { get; set; } = default!;

    [JsonProperty("tenants")]
    public ICollection<TenantEntry>? Tenants { get; set; }
}

/// <summary>
/// Adds a level of nesting: each tenant holds one response, which holds the CSR list.
/// </summary>
public class TenantEntry
{
    [JsonProperty("response")]
    public TenantResponse? Response { get; set; }
}

public class TenantResponse
{
    [JsonProperty("csrs")]
    public ICollection<CsrItem>? Csrs { get; set; }
}

/// <summary>
/// Each list item wraps its CSR under its own csr key, so the item and its Csr can both be null.
/// </summary>
public class CsrItem
{
    [JsonProperty("csr")]
    public Csr? Csr { get; set; }
}

/// <summary>
/// A certificate signing request as the vehicle returns it.
/// </summary>
public class Csr
{
    /// <summary>
    /// Every CSR field is kept as a string, including the timestamp, and none is parsed or checked
    /// here.
    /// </summary>
    [JsonProperty("request_id")]
    public string Request_id { get; set; } = default!;

    [JsonProperty("certificate_signing_request")]
    public string Certificate_signing_request { get; set; } = default!;

    [JsonProperty("root_certificate_subject_key_identifier")]
    public string Root_certificate_subject_key_identifier { get; set; } = default!;

    [JsonProperty("endorsement_public_key")]
    public string Endorsement_public_key { get; set; } = default!;

    [JsonProperty("reason_for_requesting_certificate")]
    public string Reason_for_requesting_certificate { get; set; } = default!;

    [JsonProperty("csr_timestamp")]
    public string Csr_timestamp { get; set; } = default!;

    [JsonProperty("endorsement_signature")]
    public string Endorsement_signature { get; set; } = default!;

    [JsonProperty("endorsement_signature_algorithm")]
    public string Endorsement_signature_algorithm { get; set; } = default!;
}

/// <summary>
/// Certificates to install on the vehicle in one request.
/// </summary>
public class BulkInstallationCertificatesRequest
{
    /// <summary>
    /// Not nullable, so callers are expected to set it before serializing; if it is left unset, it
    /// is written as null.
    /// </summary>
    [JsonProperty("certificates")]
    public ICollection<CertificateInstallItem> Certificates { get; set; } = default!;
}

public class CertificateInstallItem
{
    [JsonProperty("request_id")]
    public string Request_id { get; set; } = default!;

    [JsonProperty("certificate_data")]
    public string Certificate_data { get; set; } = default!;
}

/// <summary>
/// The vehicle's feedback on a bulk installation, one item per certificate.
/// </summary>
public class BulkInstallationCertificatesResponse
{
    [JsonProperty("installation_feedback")]
    public ICollection<InstallationFeedbackItem>? Installation_feedback { get; set; }
}

public class InstallationFeedbackItem
{
    [JsonProperty("request_id")]
    public string Request_id { get; set; } = default!;

    [JsonProperty("certificate_serial_number")]
    public string Certificate_serial_number { get; set; } = default!;

    [JsonProperty("authority_key_identifier")]
    public string Authority_key_identifier { get; set; } = default!;

    [JsonProperty("ack_signature")]
    public string Ack_signature { get; set; } = default!;

    [JsonProperty("ack_signature_algorithm")]
    public string Ack_signature_algorithm { get; set; } = default!;

    /// <summary>
    /// A plain int despite its name; a missing key deserializes as 0.
    /// </summary>
    [JsonProperty("acknowledgement_result_enum")]
    public int Acknowledgement_result_enum { get; set; }
}

/// <summary>
/// The RA's acknowledgements, passed on to the vehicle.
/// </summary>
public class RaAcksRequest
{
    [JsonProperty("ra_acks")]
    public ICollection<RaAckItem> Ra_acks { get; set; } = default!;
}

public class RaAckItem
{
    [JsonProperty("request_id")]
    public string Request_id { get; set; } = default!;

    /// <summary>
    /// A missing key gives 0 seconds, since the int cannot hold null.
    /// </summary>
    [JsonProperty("time_until_renewal_check_in_seconds")]
    public int Time_until_renewal_check_in_seconds { get; set; }
}

/// <summary>
/// The vehicle's answer to the RA acknowledgements; its members are kept as they come.
/// </summary>
public class RaAcksResponse
{
    /// <summary>
    /// Starts null and is created on first read of AdditionalProperties.
    /// </summary>
    private IDictionary<string, object>? _additionalProperties;

    /// <summary>
    /// With no declared properties, every member of the JSON object lands here, keyed by its name,
    /// and is written back out on serialization.
    /// </summary>
    [JsonExtensionData]
    public IDictionary<string, object> AdditionalProperties
    {
        // The getter creates an empty dictionary on first read so callers never see null;
        // assigning null through the setter is undone by the next read.
        get { return _additionalProperties ?? (_additionalProperties = new Dictionary<string, object>()); }
        set { _additionalProperties = value; }
    }
}
