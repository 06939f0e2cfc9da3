/*
 * Carries a force-CSR request with an optional list of ECU strings, null when omitted and stored
 * as given.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public class SovdForceCsrCommand : ISovdForceCsrCommand
{
    public SovdForceCsrCommand(IReadOnlyList<string>? ecus = null)
    {
        Ecus = ecus;
    }

    public IReadOnlyList<string>? Ecus { get; }
}
