/*
 * Selects parameters by whether they are controllable.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterControllableFilter : IParameterControllableFilter
{
    public bool IsControllable { get; set; }
}
