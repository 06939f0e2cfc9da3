namespace Torronix.ApciPlus.Architecture;

/// <summary>
/// Filter of an on-vehicle test request.
/// </summary>
public interface ITestFilter : IFilter
{
}
