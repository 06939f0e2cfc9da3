/*
 * Checks the Tea2Plus value record builders, the marking of nested records, compu-method formulas,
 * PrimitiveValue division, XML value import and culture-independent parsing of conditions. Each
 * test builds its own records or parameters, and the culture test restores the thread culture it
 * changes.
 */
using System;
using System.Globalization;
using System.Linq;
using Torronix.ApciPlus.Architecture.Conditions;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Xunit;

namespace Tests.ApciPlus;

public class ValueRecordTests
{
    [Fact]
    public void StructBuilderNoLongerListsARemovedMember()
    {
        var builder = new Tea2PlusStructRecordBuilder();
        builder.AddScalarMember("speed", new TextPropertyValue("speed"));
        var load = builder.AddScalarMember("load", new TextPropertyValue("load"));

        // Removal goes by an equal key, not the same instance: a fresh TextPropertyValue with the
        // same text finds the member.
        builder.Remove(new TextPropertyValue("speed"));

        Assert.Equal(new IValueRecordBuilder[] { load }, builder.ToArray());

        var bitField = new Tea2PlusBitFieldRecordBuilder();
        bitField.AddRecordAndEnumeration("brake", new TextPropertyValue("brake"), 0, 1);
        var light = bitField.AddRecordAndEnumeration("light", new TextPropertyValue("light"), 1, 1);

        // The bit-field builder removes by member name instead.
        bitField.Remove("brake");

        Assert.Equal(new[] { light }, bitField.ToArray());
    }

    [Fact]
    public void MarkingANestedStructAfterAByteMarksItsLastMember()
    {
        // a (1 byte) at 0, then struct s aligned to 2: x (2 bytes) at 2 and y (1 byte) at 4.
        var layout = new DataLayout(true, 2, 4, 8, 1);
        var root = new Tea2PlusStructRecordBuilder();
        root.AddScalarMember("a", new TextPropertyValue("a")).DataType = PrimitiveDataType.uInt8;
        var s = root.AddStructMember("s", new TextPropertyValue("s"));
        s.AddScalarMember("x", new TextPropertyValue("x")).DataType = PrimitiveDataType.uInt16;
        var y = s.AddScalarMember("y", new TextPropertyValue("y"));
        y.DataType = PrimitiveDataType.uInt8;
        // The root gets its layout, then its parameter definition, then a zeroed buffer of
        // StorageDataSize bytes, before any member is marked.
        root.Record.ChangeDataLayout(layout);
        root.Record.BuildParameterDefinition();
        root.Record.SetData(new byte[root.Record.StorageDataSize], layout);

        // Marking the nested struct must also flag y, its last member.
        s.Record.SetValueChanged();

        Assert.True(y.Record.IsValueChanged);
    }

    [Fact]
    public void ReverseOfAnInvertedFormulaGivesTheInputBack()
    {
        // y = 1 / ((x + 2) * 0.5 + 1): x = 10 gives 1/7.
        var formula = new LinearRationalCompuMethodFormula(0.5, 2d, 1d, true, "f");

        // The reverse undoes each step: 1/(1/7) is 7, minus 1 is 6, divided by 0.5 is 12, and
        // minus 2 is 10.
        PrimitiveValue back = formula.GetReverse().Compute(formula.Compute(10d));

        // Nine decimals allow for rounding in the double round trip.
        Assert.Equal(10d, (double)back, 9);
    }

    [Fact]
    public void DividingTwoIntegersTruncatesTheQuotient()
    {
        // Truncation goes toward zero: -7 / 2 gives -3, where flooring would give -4.
        Assert.Equal(3L, (long)((PrimitiveValue)7 / (PrimitiveValue)2));
        Assert.Equal(-3L, (long)((PrimitiveValue)(-7) / (PrimitiveValue)2));
    }

    [Fact]
    public void OldFormatValueOfAnotherParameterIsRefused()
    {
        var parameter = new Tea2PlusParameter(new Tea2PlusParameterId("P1"), new Tea2PlusScalarRecord(), PolicyFlags.NoFlags,
            new ParameterPresentation(PresentationFlags.NoFlags), null, false, false, AccessModeType.ReadWrite);

        // The XML names parameter P2 while the parameter is P1, so the import is refused with a
        // mismatch exception.
        Assert.Throws<ParameterDefinitionAndXmlMissmatchException>(() => parameter.ImportValueFromXml(
            "<Parameter parameterCode='P2' xmlns='http://schemas.example/tea2parametervalue/1_0'><Value /></Parameter>"));
    }

    [Fact]
    public void FailedOldFormatImportLeavesAnEmptyParameterWithoutValue()
    {
        var builder = new Tea2PlusStructRecordBuilder();
        foreach (var name in new[] { "a", "b" })
        {
            var member = builder.AddScalarMember(name, new TextPropertyValue(name));
            member.DataType = PrimitiveDataType.uInt8;
            member.CompuMethod = IdenticalCompuMethod.CreateIdenticalCompuMethod("0");
        }
        builder.Record.BuildParameterDefinition();
        var parameter = new Tea2PlusParameter(new Tea2PlusParameterId("P1"), builder.Record, PolicyFlags.NoFlags,
            new ParameterPresentation(PresentationFlags.NoFlags), null, false, false, AccessModeType.ReadWrite);

        // The second member's text is no number, so the import fails after the first member.
        Assert.Throws<FormatException>(() => parameter.ImportValueFromXml(
            "<p:Parameter parameterCode='P1' xmlns:p='http://schemas.example/tea2parametervalue/1_0' xmlns:v='http://esw.torronix.com/value/1_0'>"
            + "<p:Value><v:Struct><v:Element><p:Scalar><p:Value>1</p:Value></p:Scalar></v:Element>"
            + "<v:Element><p:Scalar><p:Value>x</p:Value></p:Scalar></v:Element></v:Struct></p:Value></p:Parameter>"));
        // The 1 already read for member a is not kept; after the failure the parameter holds no
        // value.
        Assert.False(parameter.Value.HasValue);
    }

    [Fact]
    public void ADecimalLiteralInAConditionIsReadWithItsDotUnderAnyCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // German formatting uses a comma as the decimal separator, so a culture-dependent parse
        // would not read 1.5 as one and a half.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(1.5d, ExpressionParser.Parse("1.5").Evaluate(null!));
        }
        finally
        {
            // Restored in finally, so later tests on this thread keep their culture.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
