using System.Reflection;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Services;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Xunit;

namespace Tests.Core;

public class ValueObjectEqualityTests
{
    [Fact]
    public void ScalarValuesCompareByTypeValueAndUnitThroughTheirInterfaces()
    {
        // Typed as the interface, so the comparison goes through the interface's Equals.
        IByteValue volts = new ByteValue { Value = 12, Unit = "V" };

        Assert.True(volts.Equals(new ByteValue { Value = 12, Unit = "V" }));
        Assert.False(volts.Equals(new ByteValue { Value = 12, Unit = "mV" }));
        // The same number and unit in a different value type still compares unequal.
        Assert.False(((IValue)volts).Equals(new SByteValue { Value = 12, Unit = "V" }));
    }

    [Fact]
    public void ParameterIdsKeyResultsByKindAndNumber()
    {
        // Results are grouped per parameter through IParameterId equality.
        var values = new Dictionary<IParameterId, string> { [new Pid { Number = 100 }] = "pid" };
        // Pid and Ppid with the same number stay separate keys, and a Pgn with an Spn differs from
        // the same Pgn without one, which makes four entries.
        values[new Ppid { Number = 100 }] = "ppid";
        values[new Pgn { Number = 65262, Spn = 110 }] = "spn";
        values[new Pgn { Number = 65262 }] = "pgn";

        Assert.Equal(4, values.Count);
        Assert.Equal("pid", values[new Pid { Number = 100 }]);
        Assert.Equal("spn", values[new Pgn { Number = 65262, Spn = 110 }]);
    }

    [Fact]
    public void ChassisIdentifierIgnoresSeriesCaseAndPadsItsParts()
    {
        // The text form is the series padded to five characters followed by the number zero-padded
        // to six. Case is folded, so "fh   000123" equals ("FH", "123").
        var chassis = new ChassisIdentifier("fh   000123");

        Assert.True(chassis.Equals(new ChassisIdentifier("FH", "123")));
        Assert.Equal("FH   000123", chassis.ToString());
        // An empty series and number count as empty, whereas an empty single string is rejected.
        Assert.True(ChassisIdentifier.IsNullOrEmpty(new ChassisIdentifier("", "")));
        Assert.False(ChassisIdentifier.IsNullOrEmpty(chassis));
    }
}

public class ValueObjectValidationTests
{
    [Theory]
    [InlineData("")]
    [InlineData("   ")]
    [InlineData("FH   00012")]
    public void ChassisIdentifierRejectsBlankOrShortInput(string chassisId)
    {
        // "FH   00012" is one character short of the 11-character form.
        Assert.Throws<ArgumentException>(() => new ChassisIdentifier(chassisId));
    }

    [Fact]
    public void FaultStatusesAllowOneStateOnly()
    {
        // Active and inactive together is refused. Neither flag set means undefined.
        Assert.Throws<InvalidOperationException>(() => new J1587FaultStatus(true, true));
        Assert.True(new J1587FaultStatus(false, false).IsUndefined);

        var inactive = new J1939FaultStatus(J1939FaultState.Inactive);
        Assert.Equal((false, true, false), (inactive.IsActive, inactive.IsInactive, inactive.IsUndefined));
    }

    [Fact]
    public void VinMustHaveSeventeenCharactersWithoutAsterisks()
    {
        var validator = new VinValidator();

        // Surrounding spaces and the asterisks are removed before the length is checked, which
        // leaves 17 characters. Sixteen characters fail.
        Assert.True(validator.TryParse(" YV2RT40A5*8B123456* ", out var vin));
        Assert.Equal("YV2RT40A58B123456", vin);
        Assert.False(validator.TryParse("YV2RT40A58B12345", out vin));
        // On failure the out value is the empty string, not null.
        Assert.Equal(string.Empty, vin);
    }
}

public class ValueObjectConversionTests
{
    [Fact]
    public void StoredOperationReportReadsBackItsChassis()
    {
        var serializer = new Serializer();
        var report = new OperationReportInput
        {
            ChassisIdentifier = new ChassisIdentifier("FH", "123456"),
            Uri = "reports/1",
            Body = new ReportBody { Content = "<r/>", Type = ContentType.Xml },
        };

        var read = serializer.DeserializeFromJson<OperationReportInput>(serializer.SerializeToJson(report));

        Assert.Equal(report.ChassisIdentifier, read.ChassisIdentifier);
        Assert.Equal("reports/1", read.Uri);
        // An explicit null chassis reads back as null instead of failing.
        Assert.Null(serializer.DeserializeFromJson<OperationReportInput>("{\"chassisIdentifier\":null}").ChassisIdentifier);
    }
}

public class CoreExceptionTests
{
    [Fact]
    public void EveryCoreExceptionHasItsOwnErrorCode()
    {
        // This scans every concrete ExceptionBase type in the core assembly. inherit: false means
        // each type must declare its own code and may not borrow its base type's.
        var codes = typeof(ProdComException).Assembly.GetTypes()
            .Where(t => typeof(ExceptionBase).IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => t.GetCustomAttribute<ErrorCodeAttribute>(inherit: false)?.Code)
            .ToList();

        Assert.DoesNotContain(null, codes);
        // A duplicate code would make the distinct count smaller than the total.
        Assert.Equal(codes.Count, codes.Distinct().Count());
        Assert.Equal(30002u, new NotConnectedException(null!).ErrorCode);
    }

    [Fact]
    public void SovdErrorCodesMatchTheServerCodesByName()
    {
        // The SOVD exception profiles convert between the two enums by name.
        Assert.Equal(
            Enum.GetNames<global::Sovd.Types.ErrorCode>().OrderBy(n => n),
            Enum.GetNames<SovdErrorCode>().OrderBy(n => n));
        Assert.Equal(SovdErrorCode.ErrorResponse,
            typeof(ErrorResponseException).GetCustomAttribute<SovdErrorCodeAttribute>()!.Code);
    }
}
