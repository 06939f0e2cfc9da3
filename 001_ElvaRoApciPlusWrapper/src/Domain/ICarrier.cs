namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Implementers must define carrier identity through IEquatable&lt;ICarrier&gt;.
/// </summary>
public interface ICarrier : IEquatable<ICarrier>
{
}
