/*
 * A parameter extended with its parameter binding.
 */
using ElvaRo.ApciPlusWrapper;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterEx : IParameter
    {
        IParameterBinding ParameterBinding { get; }
    }
}
