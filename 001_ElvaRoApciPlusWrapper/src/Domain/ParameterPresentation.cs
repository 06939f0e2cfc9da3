/*
 * Presentation data of a parameter: caption and description text values, the parameter code and
 * presentation flags.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterPresentation : IParameterPresentation
{
    public ITextPropertyValue Caption { get; set; }

    public ITextPropertyValue Description { get; set; }

    public string ParameterCode { get; set; }

    public PresentationFlags Flags { get; set; }
}
