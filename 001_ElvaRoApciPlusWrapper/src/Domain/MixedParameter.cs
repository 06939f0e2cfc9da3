/*
 * Settable record of one parameter: its id, value record, primitive value, texts, access mode and
 * change flag. It also holds optional Tea2Plus and Tea2 parameter views. Only Id must be set when
 * the object is created.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class MixedParameter : IMixedParameter
{
    internal Torronix.ApciPlus.MixedArchitectures.MixedParameter Wrapped { get; set; }

    public required IParameterId Id { get; set; }

    public IValueRecord Value { get; set; }

    public IPrimitiveValue? PrimitiveValue { get; set; }

    public bool HasDefinition { get; set; }

    public AccessModeType AccessMode { get; set; }

    public bool Changed { get; set; }

    public string? Caption { get; set; }

    public string? Description { get; set; }

    public bool AreTextsTranslated { get; set; }

    public bool GuiVisible { get; set; }

    public string? DisplayCondition { get; set; }

    public IReadOnlyList<INodeId>? SourceNodes { get; set; }

    public ITea2PlusParameter? Tea2PlusParameter { get; set; }

    public ITea2Parameter? Tea2Parameter { get; set; }

    /// <summary>
    /// Replaces only Value; Changed, PrimitiveValue and Wrapped stay as they were, so callers must
    /// update them separately.
    /// </summary>
    public void SetValue(IValueRecord valueRecord)
    {
        this.Value = valueRecord;
    }
}
