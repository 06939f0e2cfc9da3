namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// One entry of a control unit's VCE log.
/// </summary>
public interface IVceLogData
{
}
