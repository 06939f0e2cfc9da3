/*
 * Status of one certificate: the ECU, tenant, certificate type, operating environment, status and
 * extra info.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Sovd.CertificateHandler
{
    public interface ICertificateStatusDetails : IEquatable<ICertificateStatusDetails>
    {
        public string Ecu { get; }

        public string Tenant { get; }

        public string CertificateType { get; }

        /// <summary>
        /// Nullable, so a missing status stays null instead of reading as Ok (0).
        /// </summary>
        public CertificateStatusEnum? Status { get; }

        public string OperatingEnvironment { get; }

        public IAdditionalInfo AdditionalStatusInfo { get; }
    }
}
