/*
 * Carries a test's caption and description texts, fixed at construction, plus a byte-keyed map of
 * execution status captions that only code in this assembly can assign.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Data;

internal class TestCaption : ITestCaption
{
    public TestCaption(string code, TextPropertyValue caption, TextPropertyValue description)
    {
        Caption = caption;
        TestCode = code;
        Description = description;
    }

    public TestCaption()
    {
    }

    public string TestCode { get; }

    public TextPropertyValue Caption { get; }

    public TextPropertyValue Description { get; }

    public Dictionary<byte, TextPropertyValue> EcuSpecificExecutionStatusCaptions { get; internal set; }
}
