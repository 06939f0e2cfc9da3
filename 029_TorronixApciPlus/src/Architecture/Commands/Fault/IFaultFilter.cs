namespace Torronix.ApciPlus.Architecture.Commands.Fault;

/// <summary>
/// Filter of a fault request.
/// </summary>
public interface IFaultFilter : IFilter
{
}
