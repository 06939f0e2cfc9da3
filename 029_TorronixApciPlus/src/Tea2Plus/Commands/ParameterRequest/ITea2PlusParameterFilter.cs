using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;

namespace Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest
{
    /// <summary>
    /// A parameter filter that a Tea2Plus parameter request understands.
    /// </summary>
    public interface ITea2PlusParameterFilter : IParameterFilter
    {
    }
}
