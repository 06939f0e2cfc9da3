using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Xunit;
using Domain = ElvaRo.ApciPlusWrapper.Domain;
using Iso = ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace Tests.ApciPlusWrapper;

/// <summary>
/// Builds the data source factory from the wrapper's Windows registrations and checks which sources
/// a created proxy asks, and in what order.
/// </summary>
public class DataSourceFactoryTests
{
    // The wrapper's key calculator comes from the actor model's wiring; no key is computed here.
    private sealed class NoKeyCalculator : Domain.IKeyCalculator
    {
        /// <summary>
        /// Every overload throws, so any key request made during the test shows up as a failure
        /// instead of a computed key.
        /// </summary>
        public byte[] CalculateKey(Domain.KeyCalculationType type, string name, byte[] seed, string mswPartnumber, byte accessLevel) => throw new InvalidOperationException();
        public byte[] CalculateKey(Domain.KeyCalculationType type, string name, byte[] seed, string hwPartnumber) => throw new InvalidOperationException();
        public byte[] CalculateKey(Domain.KeyCalculationType type, string name, byte[] seed, string pblPartnumber, Domain.IChassisIdentification chassisId, Domain.INodeName nodeName, string programmingScriptId) => throw new InvalidOperationException();
    }

    [Fact]
    public void CreatedDataSourceQueriesTheRegisteredSourcesInAttributeOrder()
    {
        var services = new ServiceCollection();
        // These are the keyed loggers that the wrapper's registrations expect. Logger.None drops
        // every event.
        services.AddKeyedSingleton<Serilog.ILogger>("apciInfo", Serilog.Core.Logger.None);
        services.AddKeyedSingleton<Serilog.ILogger>("apciDebug", Serilog.Core.Logger.None);
        // This is registered here because the key calculator is not part of the wrapper's own
        // wiring.
        services.AddSingleton<Domain.IKeyCalculator, NoKeyCalculator>();
        services.AddApciPlusWrapperWindows();
        using var provider = services.BuildServiceProvider();
        var factory = provider.GetRequiredService<Domain.IDataSourceFactory>();

        // The description lists the proxied sources in the order they are queried. Odx gives the
        // ODX source alone, while Memory gives embedded first and then online. Only the prefix is
        // checked.
        Assert.StartsWith("ProxyDataSource [OdxDataSource]", factory.CreateDataSource("ECU", Domain.DataSourceType.Odx).Description);
        var dataSource = factory.CreateDataSource("ECU", Domain.DataSourceType.Memory);
        Assert.StartsWith("ProxyDataSource [EmbeddedDataSource, OnlineDataSource]", dataSource.Description);

        // The embedded source has no ISO 15765 metadata and the online one holds nothing under the name yet (Empty).
        var filter = new SingleExpression<IParameterFilter>(new ParameterCodeFilter(["P1"]));
        // The "1001" here lines up with the part number 1001 saved below, and that match is what
        // lets the online source answer after the save.
        var node = new Tea2PlusNode("1001", null!, 0x10);
        // When no source can answer, the proxy throws instead of returning an empty list.
        Assert.Throws<EmptyDataSourceException>(() => dataSource.GetParameterBindings(filter, node, ParameterAccessType.DIDParameter));

        // The binding allows the ISO 15765 model's DidParameter for reads, which is the
        // counterpart of the DIDParameter access that the query asks for.
        dataSource.SaveDataSourceContainer(new DataSourceContainer
        {
            Iso15765 = new Iso15765Container
            {
                MainSoftwares = new Dictionary<uint, Iso.IMainSoftware>
                {
                    [1001] = new Iso.MainSoftware { PartNumber = 1001, Parameters = new Dictionary<string, Iso.IParameterBinding> { ["P1"] = new Iso.ParameterBinding { Msw = "1001", ParameterCode = "P1", ReadAccessTypes = Iso.ParameterAccessType.DidParameter } } },
                },
            },
        });
        // Saving reaches every source; the online one now holds the container and answers.
        Assert.Equal("P1", Assert.Single(dataSource.GetParameterBindings(filter, node, ParameterAccessType.DIDParameter)).ParameterCode);
    }
}
