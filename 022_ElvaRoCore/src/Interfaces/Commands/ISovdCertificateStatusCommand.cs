namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// Carries no data; it reads the SOVD certificate status.
/// </summary>
public interface ISovdCertificateStatusCommand : ICommand
{
}
