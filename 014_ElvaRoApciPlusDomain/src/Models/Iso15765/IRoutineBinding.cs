using Torronix.ApciPlus.Architecture;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

/// <summary>
/// A main software's binding of a test code to its routine identifier.
/// </summary>
public interface IRoutineBinding : ITestBinding
{
}
