using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Data.Entities;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Unit = Torronix.ApciPlus.Data.Entities.Unit;
using PhysicalDimension = Torronix.ApciPlus.Data.Entities.PhysicalDimension;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// Builds the metadata of one parameter, or the value record of a data definition, from the
/// database's data definition XML: the units, enums and formulas that the definition names are
/// looked up in the given dictionaries (the global data of the definition), captions in the context
/// of dbKey. With IncludeTranslatedTexts the texts also carry the current language's caption.
/// </summary>
internal class MetadataCreator(Parameter? parameter, Dictionary<string, Unit> units, Dictionary<string, Enum> enums, Dictionary<string, Formula> formulas,
    DiagnosticObjectGroupCollection? groups, string dbKey) : IDiagnosticObjectGlobalDataSource
{
    /// <summary>
    /// Bound to dbKey once, when the creator is built. Language and caption lookups both come from
    /// this context.
    /// </summary>
    private readonly TEACoreContext context = TEACoreContext.GetInstance(dbKey);

    /// <summary>
    /// Off by default. Translate then leaves TranslatedValue untouched, and only default texts and
    /// caption ids are kept.
    /// </summary>
    internal bool IncludeTranslatedTexts { get; set; }

    /// <summary>
    /// The texts of the last value record built.
    /// </summary>
    internal List<TextPropertyValue> Texts { get; private set; } = [];

    /// <summary>
    /// Parses the XML on every call, and malformed input throws from XElement.Parse. Texts is
    /// replaced each time, so it always belongs to the last record built.
    /// </summary>
    internal IValueRecord GetValueRecord(string xmlDefinition)
    {
        var builder = new DataDefinitionBuilder1_2(XElement.Parse(xmlDefinition), this);
        IValueRecord record = builder.GetValueRecord();
        // Texts is taken before Translate, which fills TranslatedValue on these same objects.
        Texts = builder.Texts;
        Translate(Texts);
        return record;
    }

    /// <summary>
    /// Builds the record first, because that call sets Texts, which the definition below passes on.
    /// </summary>
    internal IParameterMetadata GetMetadata()
    {
        // Only a creator built with a parameter can give metadata. Without one this throws
        // InvalidOperationException.
        Parameter p = parameter ?? throw new InvalidOperationException("No parameter to build metadata of.");
        IValueRecord record = GetValueRecord(p.DataDefinition);
        var caption = new TextPropertyValue(p.DefaultCaption, p.CaptionId);
        var description = new TextPropertyValue(p.DefaultDescription, p.DescriptionId);
        // Caption and description are new objects outside the record's Texts, so they are
        // translated on their own.
        Translate([caption, description]);

        var definition = new Tea2PlusParameterDefinition(record, p.ParameterCode, context.Language, p.PolicyFlags, p.PresentationFlags,
            p.Controllable, p.ResetToDefaultSupport, p.AccessMode, Texts);
        return new Tea2PlusParameterMetadata(definition, new ParameterPresentation(caption, description, p.ParameterCode, p.PresentationFlags),
            new ParameterPolicy(p.PolicyFlags), groups!);
    }

    /// <summary>
    /// Does nothing unless IncludeTranslatedTexts is set. Otherwise each text gets the context's
    /// caption for its CaptionRef, with its default value passed along.
    /// </summary>
    private void Translate(IEnumerable<TextPropertyValue> texts)
    {
        if (!IncludeTranslatedTexts)
            return;
        foreach (var text in texts)
            text.TranslatedValue = context.GetCaption(text.CaptionRef, text.DefaultValue);
    }

    /// <summary>
    /// A missing id is an error, not a default. The message names kind and id, e.g. "Unit with id X
    /// not found;".
    /// </summary>
    private static T Find<T>(Dictionary<string, T> items, string id, string kind) =>
        items.TryGetValue(id, out var item) ? item : throw new KeyNotFoundException($"{kind} with id {id} not found;");

    /// <summary>
    /// Dimensions have no dictionary of their own, so they are found through the units that
    /// reference them. Units without a dimension are skipped. A dimension that no given unit points
    /// to is reported missing. The search is linear in the unit count.
    /// </summary>
    private PhysicalDimension FindPhysicalDimension(string pdGlobalId) =>
        units.Values.Select(u => u.PhysicalDimension).FirstOrDefault(d => d?.GlobalId == pdGlobalId)
        ?? throw new KeyNotFoundException($"PhysicalDimension with id {pdGlobalId} not found;");

    /// <summary>
    /// A null groups collection throws just as an absent id does.
    /// </summary>
    private Tea2Plus.DiagnosticObjectGroup FindGroup(string id) =>
        groups?.FirstOrDefault(g => g.Id == id) ?? throw new KeyNotFoundException($"DiagnosticObjectGroup with id {id} not found;");

    /// <summary>
    /// Each getter looks the unit up again. A missing id throws from Find rather than returning a
    /// default.
    /// </summary>
    public uint GetUnitCaptionId(string unitGlobalId) => Find(units, unitGlobalId, "Unit").CaptionId;
    public string GetUnitDefaultCaption(string unitGlobalId) => Find(units, unitGlobalId, "Unit").DefaultCaption;
    public string GetUnitPhysicalDimension(string unitGlobalId) => Find(units, unitGlobalId, "Unit").PhysicalDimensionFk;
    public double GetUnitFactorSiToUnit(string unitGlobalId) => Find(units, unitGlobalId, "Unit").FactorSIToUnit;
    public double GetUnitOffsetSiToUnit(string unitGlobalId) => Find(units, unitGlobalId, "Unit").OffsetSiToUnit;
    public int GetUnitDeltaNumberOfDecimals(string unitGlobalId) => Find(units, unitGlobalId, "Unit").DeltaNumberOfDecimals;
    public bool GetUnitInvertCalculationSIToUnit(string unitGlobalId) => Find(units, unitGlobalId, "Unit").InvertCalculationSIToUnit;

    public uint GetPhysicalDimensionCaptionId(string pdGlobalId) => FindPhysicalDimension(pdGlobalId).CaptionId;
    public string GetPhysicalDimensionDefaultCaption(string pdGlobalId) => FindPhysicalDimension(pdGlobalId).DefaultCaption;

    public byte GetEnumDataSize(string enumGlobalId) => Find(enums, enumGlobalId, "Enum").DataSize;
    public int GetEnumValuesCount(string enumGlobalId) => Find(enums, enumGlobalId, "Enum").EnumValues.Count;
    /// <summary>
    /// Select is deferred: the enum's list is read only when the caller enumerates the result.
    /// </summary>
    public IEnumerable<IEnumValueData> GetEnumValues(string enumGlobalId) =>
        Find(enums, enumGlobalId, "Enum").EnumValues.Select(v => (IEnumValueData)new EnumValueData(v));
    public IEnumName GetEnumName(string enumGlobalId)
    {
        Enum e = Find(enums, enumGlobalId, "Enum");
        return new EnumName(e.DefaultCaption, e.CaptionId);
    }

    public string GetFormulaCategory(string formulaGlobalId) => Find(formulas, formulaGlobalId, "Formula").Category;
    public string GetFormulaExpression(string formulaGlobalId) => Find(formulas, formulaGlobalId, "Formula").Expression;

    public string GetCaption(uint captionId) => context.GetCaption(captionId, "");

    /// <summary>
    /// Unlike the unit and enum getters, these do not throw for a group without a caption; they
    /// give 0 and an empty default. Only a missing group throws.
    /// </summary>
    public uint GetDiagnosticObjectGroupCaptionId(string diagObjectGroupGlobalId) => FindGroup(diagObjectGroupGlobalId).caption?.CaptionRef ?? 0;
    public string GetDiagnosticObjectGroupDefaultCaption(string diagObjectGroupGlobalId) => FindGroup(diagObjectGroupGlobalId).caption?.DefaultValue ?? "";
    public string GetDiagnosticObjectGroupType(string diagObjectGroupGlobalId) => FindGroup(diagObjectGroupGlobalId).Type;

    /// <summary>
    /// Adapts an EnumValue to IEnumValueData by reading its members on each access.
    /// </summary>
    private sealed class EnumValueData(EnumValue value) : IEnumValueData
    {
        public string DefaultCaption => value.DefaultCaption;
        public uint CaptionId => value.CaptionId;
        public ulong Value => value.Value;
        public string Identifier => value.Identifier;
    }

    /// <summary>
    /// As a record, it has value equality: two names with the same caption and reference compare
    /// equal.
    /// </summary>
    private sealed record EnumName(string Caption, uint CaptionRef) : IEnumName;
}
