/*
 * Selects by a list of security level bytes, with a flag that marks the filter as disabled.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class SecurityLevelFilter : ISecurityLevelFilter
{
    public bool IsDisabled { get; set; }

    public IReadOnlyList<byte> SecurityLevels { get; set; }
}
