namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Adds a reset-to-default flag, texts and a language to the base definition.
/// </summary>
public interface ITea2PlusParameterDefinition : IParameterDefinition
{
    bool IsResetToDefaultSupported { get; }

    IReadOnlyList<ITextPropertyValue> Texts { get; }

    string Language { get; }
}
