/*
 * Restricts a parameter request to a single parameter access type.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterRequestAccessTypeFilter : IParameterRequestAccessTypeFilter
{
    public ParameterAccessType AccessType { get; set; }
}
