namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// A control unit's VCE log, as listed by the VCE log request.
/// </summary>
public interface IVceLogMid
{
}
