/*
 * Tea2 parameter view whose Wrapped is the narrower Torronix PpidParameter; the explicit
 * ITea2Parameter.Wrapped returns that same object.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public interface IPpidParameter : ITea2Parameter, IParameterEx
{
    internal new Torronix.ApciPlus.Tea2.PpidParameter Wrapped { get; }

    bool IsScalarWithUnknownSize { get; }

    bool IsArrayWithUnknownSize { get; }

    Torronix.ApciPlus.Tea2.Tea2Parameter ITea2Parameter.Wrapped => Wrapped;
}
