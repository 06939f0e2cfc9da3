/*
 * A parameter that carries both a Tea2Plus form and a Tea2 form.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IMixedParameter : IParameter
    {
        ITea2PlusParameter Tea2PlusParameter { get; }
        ITea2Parameter Tea2Parameter { get; }
    }
}
