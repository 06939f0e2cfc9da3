/*
 * Describes one test: its caption, definition text, execution type, whether it stops
 * automatically, whether its texts are translated, and the value records for its input and output
 * data. Constructor-set values are fixed, while the data definitions, async start output
 * definition and status map can be reassigned within the assembly.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Data;

internal class TestDefinition : ITestDefinition
{
    public List<TextPropertyValue> DataDefinitionTexts { get; } = new List<TextPropertyValue>();

    /// <summary>
    /// Both constructors start with an empty status map, since the full constructor chains here
    /// through this().
    /// </summary>
    public TestDefinition()
    {
        EcuSpecificExecutionStatusValues = new Dictionary<byte, TextPropertyValue>();
    }

    public TestDefinition(string testCode, TextPropertyValue caption, TextPropertyValue definition,
        bool isAutomaticStop, IValueRecord inputDataDefinition, IValueRecord outputDataDefinition,
        ExecutionType executionType, bool translated) : this()
    {
        TestCode = testCode;
        Caption = caption;
        Definition = definition;
        ExecutionType = executionType;
        InputDataDefinition = inputDataDefinition;
        OutputDataDefinition = outputDataDefinition;
        IsAutomaticStop = isAutomaticStop;
        AreTextsTranslated = translated;
    }

    public string TestCode { get; }

    public TextPropertyValue Caption { get; }

    public TextPropertyValue Definition { get; }

    public ExecutionType ExecutionType { get; }

    public IValueRecord InputDataDefinition { get; internal set; }

    public IValueRecord OutputDataDefinition { get; internal set; }

    /// <summary>
    /// Neither constructor sets this, so it stays null until assigned inside the assembly.
    /// </summary>
    public IValueRecord AsyncStartOutputDataDefinition { get; internal set; }

    public bool IsAutomaticStop { get; }

    public Dictionary<byte, TextPropertyValue> EcuSpecificExecutionStatusValues { get; internal set; }

    public bool AreTextsTranslated { get; }
}
