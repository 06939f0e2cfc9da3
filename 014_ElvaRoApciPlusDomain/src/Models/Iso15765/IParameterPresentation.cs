/*
 * Pairs a parameter code with presentation flags, which may be null.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IParameterPresentation
{
    string ParameterCode { get; }

    PresentationFlags? Flags { get; }
}
