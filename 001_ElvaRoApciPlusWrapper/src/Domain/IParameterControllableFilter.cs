/*
 * A Tea2Plus parameter filter on whether a parameter is controllable.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterControllableFilter : ITea2PlusParameterFilter
    {
        bool IsControllable { get; }
    }
}
