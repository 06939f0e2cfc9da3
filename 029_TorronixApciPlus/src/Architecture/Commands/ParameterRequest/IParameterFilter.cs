namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest;

/// <summary>
/// Filter of a parameter request.
/// </summary>
public interface IParameterFilter : IFilter
{
}
