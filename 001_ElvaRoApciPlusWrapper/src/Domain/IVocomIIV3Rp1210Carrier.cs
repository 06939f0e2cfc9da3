namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// The RP1210 connection of a Vocom 2 (v3) adapter.
/// </summary>
public interface IVocomIIV3Rp1210Carrier : IRp1210Connection
{
}
