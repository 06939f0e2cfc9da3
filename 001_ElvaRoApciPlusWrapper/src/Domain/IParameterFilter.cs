/*
 * A marker interface that adds no members to IFilter.
 */
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterFilter : IFilter
    {
    }
}
