/*
 * Carries a certificate-status request with no data; the type alone is the message.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public class SovdCertificateStatusCommand : ISovdCertificateStatusCommand
{
    public SovdCertificateStatusCommand()
    {
    }
}
