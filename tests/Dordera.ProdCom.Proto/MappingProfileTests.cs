using Dordera.ProdCom.Proto.AutoMapper;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Value;
using Google.Protobuf.Collections;
using Xunit;
using Proto = Dordera.ProdCom.Proto;

namespace Tests.Dordera;

public class MappingProfileTests
{
    /// <summary>
    /// All tests share the one configured mapper.
    /// </summary>
    private static readonly AutoMapper.IMapper Mapper = AutoMapperConfig.Mapper;

    [Fact]
    public void NodeIdentifierAndParameterIdentifierRoundTrip()
    {
        INodeIdentifier node = new Iso14229NodeIdentifier { NodeName = new NodeName { Family = 1, Type = 2, Position = 3 }, SourceAddress = 0x40 };
        var proto = Mapper.Map<Proto.NodeIdentifier>(node);
        // An Iso14229 identifier must select the Iso14229 case of the oneof.
        Assert.Equal(Proto.NodeIdentifier.NodeTypeOneofCase.Iso14229, proto.NodeTypeCase);
        var back = Assert.IsType<Iso14229NodeIdentifier>(Mapper.Map<INodeIdentifier>(proto));
        Assert.Equal(0x40, back.SourceAddress);
        Assert.Equal((1, 2, 3), (back.NodeName!.Family, back.NodeName.Type, back.NodeName.Position));

        var code = Mapper.Map<IParameterIdentifier>(Mapper.Map<Proto.ParameterIdentifier>(new CodeParameterIdentifier("P42")));
        Assert.Equal("P42", Assert.IsType<CodeParameterIdentifier>(code).Code);
        // A proto identifier with no case set maps to null.
        Assert.Null(Mapper.Map<IParameterIdentifier>(new Proto.ParameterIdentifier()));
    }

    [Fact]
    public void NestedValuesRoundTrip()
    {
        IValue value = new StructValue
        {
            ValueMap = new Dictionary<string, IValue> { ["volt"] = new IntegerValue { Value = -4, Unit = "V" }, ["on"] = new BoolValue { Value = true } },
        };
        var proto = Mapper.Map<Proto.Value>(value);
        Assert.Equal(-4, proto.Struct.ValueMap["volt"].Integer.Value);

        var back = Assert.IsType<StructValue>(Mapper.Map<IValue>(proto));
        var volt = Assert.IsType<IntegerValue>(back.ValueMap!["volt"]);
        Assert.Equal((-4, "V"), (volt.Value, volt.Unit));
        Assert.True(Assert.IsType<BoolValue>(back.ValueMap["on"]).Value);
    }

    [Fact]
    public void FaultReadoutTypesFoldIntoFlagsAndUnknownValuesThrow()
    {
        // The duplicate IncludeActive folds into the same flag.
        var types = new RepeatedField<Proto.FaultReadoutType> { Proto.FaultReadoutType.IncludeActive, Proto.FaultReadoutType.IncludeInactive, Proto.FaultReadoutType.IncludeActive };
        Assert.Equal(FaultReadoutType.Active | FaultReadoutType.Inactive, Mapper.Map<FaultReadoutType>(types));
        // NoFilter maps to All, not to a combination of single flags.
        Assert.Equal(FaultReadoutType.All, Mapper.Map<FaultReadoutType>(Proto.FaultReadoutType.NoFilter));
        // 99 is not a member of the enum; ThrowsAny leaves the exception type open.
        Assert.ThrowsAny<Exception>(() => Mapper.Map<FaultReadoutType>((Proto.FaultReadoutType)99));
    }

    [Fact]
    public void ExceptionBecomesErrorWithItsCodeAndData()
    {
        var exception = new InvalidOperationException("no adapter");
        // The string "4711" in Data becomes the integer Code; the remaining entries are copied
        // into the error's Data.
        exception.Data["ErrorCode"] = "4711";
        exception.Data["Node"] = "ECU";

        var error = Mapper.Map<Proto.ProdComError>(exception);

        Assert.Equal((4711, "no adapter"), (error.Code, error.Message));
        Assert.Equal("ECU", error.Data["Node"]);
        // A ProgressResponse carries the same error mapping.
        Assert.Equal(4711, Mapper.Map<Proto.ProgressResponse>(exception).Error.Code);
    }
}
