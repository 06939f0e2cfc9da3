using Newtonsoft.Json;
using System.Collections.Generic;

namespace Sovd.Backend.Types
{
    /// <summary>
    /// Reason for requesting a certificate.
    /// </summary>
    public enum CertificateReason
    {
        Production = 0,
    }

    /// <summary>
    /// CSRs sent to the backend for signing.
    /// </summary>
    public class CertificateApplicationRequest
    {
        /// <summary>
        /// Newtonsoft writes null members by default, so a missing token is sent as "token": null
        /// rather than left out.
        /// </summary>
        [JsonProperty("token")]
        public string? Token { get; set; }

        /// <summary>
        /// default! only silences nullability warnings. A request built without Items serializes
        /// "items" as null.
        /// </summary>
        [JsonProperty("items")]
        public IList<CertificateApplicationRequestItem> Items { get; set; } = default!;
    }

    public class CertificateApplicationRequestItem
    {
        [JsonProperty("csr")]
        public string Csr { get; set; } = default!;

        [JsonProperty("rootSubjectKey")]
        public string RootSubjectKey { get; set; } = default!;

        [JsonProperty("publicKey")]
        public string PublicKey { get; set; } = default!;

        /// <summary>
        /// StringEnumConverter writes the member name, so the backend sees "Production" rather than
        /// 0. Renaming a member changes the JSON value.
        /// </summary>
        [JsonProperty("reason")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CertificateReason Reason { get; set; }

        /// <summary>
        /// The timestamp is kept as a string, so no date format is checked or parsed here.
        /// </summary>
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; } = default!;

        [JsonProperty("signature")]
        public string Signature { get; set; } = default!;

        [JsonProperty("requestId")]
        public string RequestId { get; set; } = default!;

        [JsonProperty("signatureAlgorithm")]
        public string SignatureAlgorithm { get; set; } = default!;
    }

    /// <summary>
    /// This is the envelope for application replies. Both Result and each entry's Response may be
    /// null, so each level needs a check before RequestId is read.
    /// </summary>
    public class CertificateApplicationResponseIListBaseCertificateResponse
    {
        [JsonProperty("result")]
        public IList<CertificateApplicationResponse>? Result { get; set; }
    }

    public class CertificateApplicationResponse
    {
        [JsonProperty("response")]
        public CertificateApplicationResponseData? Response { get; set; }
    }

    public class CertificateApplicationResponseData
    {
        [JsonProperty("requestId")]
        public string RequestId { get; set; } = default!;
    }

    /// <summary>
    /// Request ids of signed certificates to fetch from the backend.
    /// </summary>
    public class CertificateRetrievalRequest
    {
        [JsonProperty("token")]
        public string? Token { get; set; }

        [JsonProperty("items")]
        public IList<CertificateRetrievalRequestItem> Items { get; set; } = default!;
    }

    public class CertificateRetrievalRequestItem
    {
        [JsonProperty("requestId")]
        public string RequestId { get; set; } = default!;
    }

    public class CertificateRetrievalResponseIListBaseCertificateResponse
    {
        [JsonProperty("result")]
        public IList<CertificateRetrievalResponse>? Result { get; set; }
    }

    public class CertificateRetrievalResponse
    {
        [JsonProperty("response")]
        public CertificateRetrievalResponseData? Response { get; set; }
    }

    public class CertificateRetrievalResponseData
    {
        [JsonProperty("requestId")]
        public string RequestId { get; set; } = default!;

        [JsonProperty("certificateChain")]
        public string CertificateChain { get; set; } = default!;
    }

    /// <summary>
    /// Installation results reported to the backend.
    /// </summary>
    public class CertificateAcknowledgementRequest
    {
        [JsonProperty("items")]
        public IList<CertificateAcknowledgementRequestItem> Items { get; set; } = default!;
    }

    public class CertificateAcknowledgementRequestItem
    {
        [JsonProperty("requestId")]
        public string RequestId { get; set; } = default!;

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; } = default!;

        [JsonProperty("authorityKey")]
        public string AuthorityKey { get; set; } = default!;

        [JsonProperty("signature")]
        public string Signature { get; set; } = default!;

        [JsonProperty("signatureAlgorithm")]
        public string SignatureAlgorithm { get; set; } = default!;
    }

    public class CertificateAcknowledgementResponseIListBaseCertificateResponse
    {
        [JsonProperty("result")]
        public IList<CertificateAcknowledgementResponse>? Result { get; set; }
    }

    public class CertificateAcknowledgementResponse
    {
        [JsonProperty("response")]
        public CertificateAcknowledgementResponseData? Response { get; set; }
    }

    public class CertificateAcknowledgementResponseData
    {
        [JsonProperty("requestId")]
        public string? RequestId { get; set; }

        /// <summary>
        /// This is nullable so that an absent value stays null and is not confused with a wait of
        /// zero seconds.
        /// </summary>
        [JsonProperty("timeUntilRenewalCheckInSeconds")]
        public int? TimeUntilRenewalCheckInSeconds { get; set; }
    }
}
