using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.CertificateHandlerAggregate
{
    /// <summary>
    /// Represents a cerfificate handler status info value object.
    /// </summary>
    public class CertStatusInfo :
        ValueObjectBase<CertStatusInfo, ICertStatusInfo>, ICertStatusInfo
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string? Id { get; set; }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string? Version { get; set; }
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public IReadOnlyList<ICertStatusDetails>? Data { get; set; }
    }
}
