/*
 * Links a parameter code to optional presentation flags; null means no flags were given.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    public class ParameterPresentation : IParameterPresentation
    {
        public string ParameterCode { get; set; } = null!;
        public PresentationFlags? Flags { get; set; }
    }
}
