using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.CertificateHandlerAggregate
{
    /// <summary>
    /// Represents a cerfificate handler status details value object.
    /// </summary>
    public class CertStatusDetails :
        ValueObjectBase<CertStatusDetails, ICertStatusDetails>,ICertStatusDetails
    {
        /// <summary>
        /// Gets or sets the ecu.
        /// </summary>
        public string? Ecu { get; set; }
        /// <summary>
        /// Gets or sets the tenant.
        /// </summary>
        public string? Tenant { get; set; }
        /// <summary>
        /// Gets or sets the type of the certificate.
        /// </summary>
        public string? CertificateType { get; set; }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public string? Status { get; set; }
        /// <summary>
        /// Gets or sets the operating environment.
        /// </summary>
        public string? OperatingEnvironment { get; set; }
        /// <summary>
        /// Gets or sets the status message.
        /// </summary>
        public string? StatusMessage { get; set; }
        /// <summary>
        /// Gets or sets the retries.
        /// </summary>
        public int? Retries { get; set; }
    }
}
