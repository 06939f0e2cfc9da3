namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// One ISecurityData per byte key; the dictionary rules forbid duplicate keys.
/// </summary>
public interface ILevelSecurityData : IDictionary<byte, ISecurityData>
{
}
