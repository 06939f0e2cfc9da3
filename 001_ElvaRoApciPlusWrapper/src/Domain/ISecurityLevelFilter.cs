namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Filter on the security levels a request may use.
/// </summary>
public interface ISecurityLevelFilter : IFilter
{
    bool IsDisabled { get; }

    IReadOnlyList<byte> SecurityLevels { get; }
}
