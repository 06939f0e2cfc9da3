using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Interfaces;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Xunit;
using Domain = ElvaRo.ApciPlusWrapper.Domain;
using Stack = Torronix.ApciPlus.Tea2;

namespace Tests.ApciPlusWrapper;

/// <summary>
/// Exercises the wrapper through its registered services: the mapper between stack and domain
/// types, and MediatR dispatch to a command handler.
/// </summary>
public class WrapperTests
{
    // The wrapper's services as the program registers them (the Windows wiring over ElvaRo.ApciPlusWrapper's
    // assembly), with the loggers the logging setup would key.
    private static ServiceProvider Provider()
    {
        var services = new ServiceCollection();
        services.AddKeyedSingleton<Serilog.ILogger>("apciInfo", Serilog.Core.Logger.None);
        services.AddKeyedSingleton<Serilog.ILogger>("apciDebug", Serilog.Core.Logger.None);
        services.AddApciPlusWrapperWindows();
        return services.BuildServiceProvider();
    }

    [Fact]
    public void NodeParameterValueAndFaultMapBothWays()
    {
        using var provider = Provider();
        var mapper = provider.GetRequiredService<IMapperService>();

        // MID 128 is set on the node and on its id, so both the node mapping and the id mapping
        // have a value to carry.
        var node = new Domain.Tea2Node { Id = new Domain.Tea2NodeId { Mid = 128 }, Mid = 128, MswPartnumber = "20512345" };
        var stackNode = mapper.Map<Stack.Tea2Node>(node);
        Assert.Equal(128, stackNode.Id.Mid);
        Assert.Equal("20512345", stackNode.MswPartnumber);
        var nodeBack = mapper.Map<Domain.ITea2Node>(stackNode);
        Assert.Equal(128, nodeBack.Id.Mid);
        Assert.Equal("20512345", nodeBack.MswPartnumber);

        // A string value makes the full round trip: stack record to domain record, then written
        // into a fresh stack record through SetValue(IValueRecord).
        var value = new Stack.ValueRecord.StringRecord(8);
        value.SetValue("AB12");
        var domainValue = Assert.IsAssignableFrom<Domain.ValueRecord.IStringRecord>(mapper.Map<Domain.ValueRecord.IValueRecord>(value));
        Assert.Equal("AB12", domainValue.Value.Value);
        var written = new Stack.ValueRecord.StringRecord(8);
        written.SetValue((Domain.ValueRecord.IValueRecord)domainValue);
        Assert.Equal("AB12", (string)written.Value);

        // SID maps to the domain's Sid. FMI 3, identifier 254 and MID 128 must come back unchanged
        // in both directions.
        var fault = Assert.IsType<Domain.Fault>(mapper.Map<Domain.IFault>(new Stack.Fault(Stack.FaultType.SID, new Stack.Tea2NodeId(128), 3, 254)));
        var faultId = Assert.IsType<Domain.FaultId>(fault.FaultId);
        Assert.Equal((Domain.FaultType.Sid, (byte)3, (short)254, (byte)128), (faultId.FaultType, faultId.Fmi, faultId.Identifier, faultId.NodeId.Mid));
        var stackFaultId = mapper.Map<Stack.FaultId>(faultId);
        Assert.Equal((Stack.FaultType.SID, (byte)3, (short)254, (byte)128), (stackFaultId.FaultType, stackFaultId.Fmi, stackFaultId.Identifier, stackFaultId.NodeId.Mid));
    }

    [Fact]
    public async Task CommandSentThroughMediatRReachesItsHandler()
    {
        using var provider = Provider();
        var mediator = provider.GetRequiredService<IMediator>();

        // No connection: the handler maps the command onto the stack, whose run fails; the failure
        // comes back as the wrapper's exception on the response stream.
        IObservable<ITea2TrafficRequestResponse> responses = await mediator.Send(new Tea2TrafficRequest { DurationMs = 10 });
        // The timeout keeps a stream that never ends from stalling the run. ThrowsAny also accepts
        // subclasses of ApciPlusWrapperException.
        await Assert.ThrowsAnyAsync<ApciPlusWrapperException>(
            () => responses.Timeout(TimeSpan.FromSeconds(20)).LastOrDefaultAsync().ToTask());
    }
}
