/*
 * Round-trips node information requests, data definitions and value-object lists through Json.NET,
 * checking that the converters and reference resolver restore each polymorphic member as its
 * concrete type. Two tests share one settings object shaped like the server's serializer, and the
 * third builds its own settings that preserve object references through an IdReferenceResolver.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Domain.Product;
using ProdComOnline.Types.Domain.Value;
using ProdComOnline.Types.Features.NodeInformation;
using ProdComOnline.Types.JsonConverters;
using ProdComOnline.Types.JsonResolvers;
using Xunit;

namespace Tests.ProdComOnlineTypes;

public class JsonConverterTests
{
    // The settings of the server's serializer (camelCase names, enums as strings), with which
    // node information requests go out and stored responses are read back.
    private static readonly JsonSerializerSettings Settings = new()
    {
        ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false } },
        Converters = [new StringEnumConverter()],
        NullValueHandling = NullValueHandling.Ignore,
    };

    [Fact]
    public void NodeInformationRequest_RoundTripsEachNodeToItsProtocolClass()
    {
        // Three nodes of three protocol classes, each with a different id type, so a node read
        // back as the wrong class fails the type checks below.
        var request = new NodeInformationRequest
        {
            ProductId = new ProductId { ChassisId = new ChassisId { Series = "A", Number = "123456" } },
            Nodes =
            [
                new Iso14229Node { NodeId = new NodeName { Family = 1, Type = 2, Position = 0 }, MainSoftware = "SW1" },
                new J1587Node { NodeId = new Mid { Number = 128 }, Dst1 = "D" },
                new J1939Node { NodeId = new SourceAddress { Number = 0x21 } },
            ],
            Filter = NodeInformationFilterType.Unit | NodeInformationFilterType.Enum,
        };

        var json = JsonConvert.SerializeObject(request, Settings);
        var read = JsonConvert.DeserializeObject<NodeInformationRequest>(json, Settings)!;

        // Beyond equality, the nested IsType checks prove that each node and its id came back as
        // their concrete classes and kept their values.
        Assert.Equal(request, read);
        Assert.Equal((ushort)2, Assert.IsType<NodeName>(Assert.IsType<Iso14229Node>(read.Nodes[0]).NodeId).Type);
        Assert.Equal((byte)128, Assert.IsType<Mid>(Assert.IsType<J1587Node>(read.Nodes[1]).NodeId).Number);
        Assert.Equal(0x21, Assert.IsType<SourceAddress>(Assert.IsType<J1939Node>(read.Nodes[2]).NodeId).Number);
        // An id holding only a number names no protocol class, and the test expects NodeConverter
        // to throw ArgumentOutOfRangeException for it.
        Assert.Throws<ArgumentOutOfRangeException>(() =>
            JsonConvert.DeserializeObject<INode>("""{ "nodeId": { "number": 1 } }""", new NodeConverter()));
    }

    [Fact]
    public void Value_IsReadByItsRecordType_AndWithoutTypeIsNull()
    {
        // The "type" field picks the record class: "scalar" gives a ScalarType whose bounds stay
        // strings, and the second read has no "type" and expects a null Item, not an exception.
        var definition = JsonConvert.DeserializeObject<DataDefinitionType>("""{ "item": { "type": "scalar", "minValue": "0", "maxValue": "250" } }""", Settings)!;

        Assert.Equal("250", Assert.IsType<ScalarType>(definition.Item).maxValue);
        Assert.Null(JsonConvert.DeserializeObject<DataDefinitionType>("""{ "item": { "minValue": "0" } }""", Settings)!.Item);
    }

    [Fact]
    public void IdReferenceResolver_TwoEqualValueObjects_AreReadBackAsTwoObjects()
    {
        var resolver = new IdReferenceResolver();
        // The provider hands back the same resolver instance to the writer and the reader, so both
        // share its ids.
        var settings = new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects, ReferenceResolverProvider = () => resolver };

        // The two Mid objects are equal by value but are separate objects, and with references
        // preserved the test expects them read back as two objects, not one object referenced
        // twice.
        var json = JsonConvert.SerializeObject(new List<Mid> { new() { Number = 128 }, new() { Number = 128 } }, settings);
        var read = JsonConvert.DeserializeObject<List<Mid>>(json, settings)!;

        Assert.NotSame(read[0], read[1]);
    }
}
