namespace ElvaRo.Core.ValueObjects.CertificateHandlerAggregate
{
    /// <summary>
    /// Represents the details of the status of a certificate.
    /// </summary>
    public interface ICertStatusDetails
    {
        /// <summary>
        /// ECU number of device inserted 
        /// </summary>
        public string Ecu { get; }
        /// <summary>
        /// tenant, environment type within that tenant
        /// </summary>
        public string Tenant { get; }
        /// <summary>
        /// type of certificate & version
        /// </summary>
        public string CertificateType { get; }
        /// <summary>
        /// overall high-level status
        /// </summary>      
        public string Status { get; }
        /// <summary>
        /// environment operating the certificate status, stage, prod, or engine
        /// </summary>
        public string OperatingEnvironment { get; }
        /// <summary>
        /// generated text from status
        /// </summary>
        public string StatusMessage { get; }
        /// <summary>
        /// retry count
        /// </summary>
        public int? Retries { get; }
    }
}
