namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// A generic RP1210 carrier is typed as an RP1210 connection; adds no members.
/// </summary>
public interface IGenericRp1210Carrier : IRp1210Connection
{
}
