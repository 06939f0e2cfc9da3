using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.DataSources.Online;
using ElvaRo.ApciPlus.Interfaces;
using ElvaRo.ApciPlus.Services;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Xunit;
using Iso = ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace Tests.ApciPlusDomain;

public class ParameterFilterTests
{
    /// <summary>
    /// Every call throws, so listing parameter codes must never need a key.
    /// </summary>
    private sealed class NoKeyCalculator : IKeyCalculator
    {
        public byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string mswPartnumber, byte accessLevel) => throw new InvalidOperationException();
        public byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string hwPartnumber) => throw new InvalidOperationException();
        public byte[] CalculateKey(KeyCalculationType type, string name, byte[] seed, string pblPartnumber, string chassisId, NodeName nodeName, string programmingScriptId) => throw new InvalidOperationException();
    }

    /// <summary>
    /// The definition carries the same code as the metadata.
    /// </summary>
    private static Iso.ParameterMetadata Metadata(string code, Iso.PolicyFlags? policy) =>
        new() { ParameterCode = code, Policy = policy, Definition = new Iso.ParameterDefinition { ParameterCode = code } };

    [Fact]
    public void GetParameterCodes_AppliesPolicyAndCodeFiltersToTheVehiclesSoftware()
    {
        string[] codes = ["P1", "P2", "P3", "P4"];
        var container = new DataSourceContainer
        {
            Iso15765 = new Iso15765Container
            {
                MainSoftwares = new Dictionary<uint, Iso.IMainSoftware>
                {
                    [1001] = new Iso.MainSoftware { PartNumber = 1001, Parameters = codes.ToDictionary(c => c, c => (Iso.IParameterBinding)new Iso.ParameterBinding { ParameterCode = c }) },
                    [1002] = new Iso.MainSoftware { PartNumber = 1002, Parameters = new Dictionary<string, Iso.IParameterBinding> { ["P5"] = new Iso.ParameterBinding { ParameterCode = "P5" } } },
                },
                Parameters = new Dictionary<string, Iso.IParameterMetadata>
                {
                    ["P1"] = Metadata("P1", Iso.PolicyFlags.ReportValue),
                    ["P2"] = Metadata("P2", Iso.PolicyFlags.Configurable | Iso.PolicyFlags.PersistValue),
                    ["P3"] = Metadata("P3", null),
                    ["P4"] = Metadata("P4", Iso.PolicyFlags.NotChecked),
                    ["P5"] = Metadata("P5", Iso.PolicyFlags.ReportValue),
                },
            },
        };
        // The container is stored under the same name the source carries.
        var cache = new DataSourceContainerCache { ["Online"] = container };
        var source = new OnlineDataSource(new MapperService(), new NoKeyCalculator(), cache) { Name = "Online" };
        var vehicle = new Vehicle();
        // The node's part number "1001" selects main software 1001.
        vehicle.Nodes.Add(new Tea2PlusNode("1001", null!, 0x10));
        // These PolicyFlags belong to the architecture namespace, not the Iso.PolicyFlags of the
        // metadata.
        var policy = new ParameterPolicyFilter([new ParameterPolicy(PolicyFlags.ReportValue), new ParameterPolicy(PolicyFlags.Configurable)]);

        // Policies combine into one mask: a parameter passes when it shares a flag with it, one without policy never does;
        // only the vehicle's main software (1001) is listed.
        Assert.Equal(["P1", "P2"], source.GetParameterCodes(new SingleExpression<IParameterFilter>(policy), vehicle).Order());
        // And narrows the policy result by the code filter, whose codes match ignoring case.
        var and = FilterExpression<IParameterFilter>.And(policy, new ParameterCodeFilter(["p2", "p4"]));
        // Only one code remains, so the result needs no ordering.
        Assert.Equal(["P2"], source.GetParameterCodes(and, vehicle));
        // Or unites the policy result with the code filter's.
        var or = FilterExpression<IParameterFilter>.Or(policy, new ParameterCodeFilter(["p4"]));
        Assert.Equal(["P1", "P2", "P4"], source.GetParameterCodes(or, vehicle).Order());
    }
}
