/*
 * Carries a certificate status outcome: a progress count, an error slot, and status info that only
 * code in this assembly may assign.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.CertificateHandlerAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    class CertificateStatusResult : ICertificateStatusResult
    {
        public uint Progress { get; set; }
        public ExceptionBase Error { get; set; }
        public ICertStatusInfo CertStatusInfo { get; internal set; }
    }
}
