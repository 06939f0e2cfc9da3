using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// A parameter filter that a Tea2 parameter request understands.
    /// </summary>
    public interface ITea2ParameterFilter : IParameterFilter
    {
    }
}
