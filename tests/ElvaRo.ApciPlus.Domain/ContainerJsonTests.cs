using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.DataDefinitions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Xunit;
using Iso = ElvaRo.ApciPlus.Domain.Models.Iso15765;
using J1587 = ElvaRo.ApciPlus.Domain.Models.J1587;

namespace Tests.ApciPlusDomain;

public class ContainerJsonTests
{
    // The settings with which the data sources read their metadata containers (ResourceService):
    // camelCase names, enums as strings.
    private static readonly JsonSerializerSettings Settings = new()
    {
        ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false } },
        Converters = [new StringEnumConverter()],
        NullValueHandling = NullValueHandling.Ignore,
    };

    /// <summary>
    /// Only the enum converter is passed, so the interface-typed members must be restored from what
    /// the container types declare.
    /// </summary>
    private static DataSourceContainer RoundTrip(DataSourceContainer container) =>
        JsonConvert.DeserializeObject<DataSourceContainer>(JsonConvert.SerializeObject(container, Settings), Settings)!;

    [Fact]
    public void Iso15765Container_RoundTripsBindingsMetadataFlagsAndDataDefinition()
    {
        // Dictionaries keyed by uint and byte are written with string keys in JSON, so the keys
        // have to parse back to numbers.
        var container = new DataSourceContainer
        {
            Iso15765 = new Iso15765Container
            {
                MainSoftwares = new Dictionary<uint, Iso.IMainSoftware>
                {
                    [1001] = new Iso.MainSoftware
                    {
                        PartNumber = 1001,
                        Parameters = new Dictionary<string, Iso.IParameterBinding>
                        {
                            ["P1"] = new Iso.ParameterBinding
                            {
                                Msw = "1001", ParameterCode = "P1",
                                ReadAccessTypes = Iso.ParameterAccessType.AddressParameter | Iso.ParameterAccessType.DidParameter,
                                DidParameterBinding = new Iso.DidParameterBinding { DataIdentifier = 0xF190, ReadWriteAccessLevel = 3 },
                                NodeNames = [new Iso.NodeName { Family = 1, Type = 2, Position = 3 }],
                            },
                        },
                    },
                },
                Parameters = new Dictionary<string, Iso.IParameterMetadata>
                {
                    ["P1"] = new Iso.ParameterMetadata
                    {
                        ParameterCode = "P1",
                        Policy = Iso.PolicyFlags.ReportValue | Iso.PolicyFlags.Configurable,
                        Definition = new Iso.ParameterDefinition
                        {
                            ParameterCode = "P1",
                            ParameterPolicyFlags = Iso.PolicyFlags.PersistValue | Iso.PolicyFlags.HasPostProcessingRule,
                            ParameterPresentationFlags = Iso.PresentationFlags.OtDToolVisible | Iso.PresentationFlags.PdToolEditable,
                            DataDefinition = new DataDefinitionType { Item = new ScalarType { maxValue = "250", numberOfDecimals = 1 } },
                        },
                    },
                },
            },
        };

        var read = RoundTrip(container).Iso15765;

        var binding = read.MainSoftwares[1001].Parameters["P1"];
        Assert.Equal(Iso.ParameterAccessType.AddressParameter | Iso.ParameterAccessType.DidParameter, binding.ReadAccessTypes);
        Assert.Equal(0xF190, binding.DidParameterBinding!.DataIdentifier);
        Assert.Equal(3, binding.DidParameterBinding.ReadWriteAccessLevel);
        // The node name is compared through its text form, Family.Type.Position, here "1.2.3".
        Assert.Equal("1.2.3", binding.NodeNames.Single().ToString());
        var metadata = read.Parameters["P1"];
        Assert.Equal(Iso.PolicyFlags.ReportValue | Iso.PolicyFlags.Configurable, metadata.Policy);
        Assert.Equal(Iso.PolicyFlags.PersistValue | Iso.PolicyFlags.HasPostProcessingRule, metadata.Definition!.ParameterPolicyFlags);
        Assert.Equal(Iso.PresentationFlags.OtDToolVisible | Iso.PresentationFlags.PdToolEditable, metadata.Definition.ParameterPresentationFlags);
        // Item is typed more broadly than ScalarType, so the concrete type must survive the round
        // trip.
        Assert.Equal("250", Assert.IsType<ScalarType>(metadata.Definition.DataDefinition.Item).maxValue);
    }

    [Fact]
    public void J1587Container_RoundTripsMetadataBindingsUnitsAndDataSets()
    {
        var container = new DataSourceContainer
        {
            J1587 = new J1587Container
            {
                Parameters = new Dictionary<string, J1587.IParameterMetadata>
                {
                    ["P2"] = new J1587.ParameterMetadata
                    {
                        ParameterCode = "P2", Format = J1587.FormatType.LandN, EditLevel = J1587.EditLevelType.ReadWrite,
                        Resolution = 0.5f, Min = 1, Max = 9,
                        Filters = [new J1587.Filter { FilterId = 7, IsExclusive = true }],
                    },
                },
                MainSoftwares = new Dictionary<uint, J1587.IMainSoftware>
                {
                    [2002] = new J1587.MainSoftware
                    {
                        PartNumber = 2002,
                        MidParameterBindings = new Dictionary<byte, IReadOnlyList<J1587.IMidParameterBinding>>
                        {
                            [128] = [new J1587.MidParameterBinding { MidNumber = 128, ParameterCode = "P2", AreaNumber = 254 }],
                        },
                    },
                },
                Units = new Dictionary<byte, IReadOnlyDictionary<byte, J1587.IUnit>>
                {
                    [4] = new Dictionary<byte, J1587.IUnit> { [2] = new J1587.Unit { Id = "U", QuantityCode = 4, UnitCode = 2, Caption = "km/h" } },
                },
                DataSet1s = new Dictionary<uint, J1587.IDataSet1>
                {
                    [3003] = new J1587.DataSet1
                    {
                        PartNumber = 3003,
                        RamPassword = new J1587.DataSet1RamPassword { PasswordReadWriteHighByte = 0x12, PasswordReadWriteLowByte = 0x34 },
                        EepromPasswords = new Dictionary<byte, J1587.IDataSet1EepromPassword>
                        {
                            [5] = new J1587.DataSet1EepromPassword { AreaNumber = 5 },
                        },
                    },
                },
            },
        };

        var read = RoundTrip(container).J1587;

        var metadata = read.Parameters!["P2"];
        Assert.Equal(J1587.FormatType.LandN, metadata.Format);
        Assert.Equal(J1587.EditLevelType.ReadWrite, metadata.EditLevel);
        // The property pattern checks both filter fields on the one entry.
        Assert.True(metadata.Filters.Single() is { FilterId: 7, IsExclusive: true });
        var binding = read.MainSoftwares![2002].MidParameterBindings![128].Single();
        Assert.Equal(("P2", 254), (binding.ParameterCode, binding.AreaNumber));
        Assert.Equal("km/h", read.Units![4][2].Caption);
        var dataSet = read.DataSet1s![3003];
        Assert.Equal(0x34, dataSet.RamPassword.PasswordReadWriteLowByte);
        Assert.Equal(5, dataSet.EepromPasswords[5].AreaNumber);
    }
}
