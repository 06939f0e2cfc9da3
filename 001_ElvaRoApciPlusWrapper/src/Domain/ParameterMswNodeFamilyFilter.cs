/*
 * Selects by pairs of an Msw string and a ushort node family.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterMswNodeFamilyFilter : IParameterMswNodeFamilyFilter
{
    public IReadOnlyList<Tuple<string, ushort>> MswsAndFamilies { get; set; }
}
