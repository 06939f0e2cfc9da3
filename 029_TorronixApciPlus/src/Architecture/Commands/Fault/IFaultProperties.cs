namespace Torronix.ApciPlus.Architecture.Commands.Fault;

/// <summary>
/// Properties of a fault request; each architecture has its own flags.
/// </summary>
public interface IFaultProperties
{
}
