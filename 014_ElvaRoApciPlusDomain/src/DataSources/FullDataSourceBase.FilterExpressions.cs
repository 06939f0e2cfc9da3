/*
 * Turns parameter and test filter expression trees into delegates that narrow a dictionary of main
 * software containers keyed by part number. Each delegate takes the containers plus a metadata
 * dictionary and returns a new dictionary. And nodes feed the right side's result into the left
 * side, and Or nodes run both sides on the same input and join the results. Leaf filters either
 * drop whole containers by part number or keep every container and narrow the parameters or
 * routines inside it. Narrowed containers are produced through Clone with a replacement collection
 * assigned in its callback.
 */
using System.Collections.Concurrent;
using Newtonsoft.Json;
using System.Threading.Channels;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2.Entities;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using IElvaRoDataSource = ElvaRo.ApciPlus.Interfaces.IElvaRoDataSource;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;
using ElvaRo.ApciPlus.Domain.Commands.ParameterRequest;
using ElvaRo.ApciPlus.Domain.Models;
using IParameterMetadata = ElvaRo.ApciPlus.Domain.Models.Iso15765.IParameterMetadata;
using PolicyFlags = ElvaRo.ApciPlus.Domain.Models.Iso15765.PolicyFlags;
using DiagnosticObjectGroup = Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroup;

namespace ElvaRo.ApciPlus.Domain.DataSources;

internal abstract partial class FullDataSourceBase : DataSourceBase, IElvaRoDataSource
{
    private static IReadOnlyDictionary<uint/*VBU/MSW partnumber*/, IMainSoftware> ApplyAndFilterExpression(
        IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers,
        IReadOnlyDictionary<string, IParameterMetadata> parameterMetadatas,
        BinaryExpression<IParameterFilter> filterExpression)
    {
        // The right side runs first on the full input and the left side only sees what it kept, so
        // And is a chain of narrowings. For example, a policy filter on the right followed by a
        // part-number filter on the left leaves only the named containers, each holding only
        // policy-matching parameters.
        var leftFilter = GetMethodFromFilterExpression(filterExpression.Left);
        var rightFiltered = GetMethodFromFilterExpression(filterExpression.Right).Invoke(mainSoftwareContainers, parameterMetadatas);
        // ToDictionary rebuilds the left side's result as a fresh dictionary, which is what this
        // method returns.
        return leftFilter.Invoke(rightFiltered, parameterMetadatas).ToDictionary(x => x.Key, x => x.Value);
    }

    private static IReadOnlyDictionary<uint/*VBU/MSW partnumber*/, IMainSoftware> ApplyOrFilterExpression(
        IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers,
        IReadOnlyDictionary<string, IParameterMetadata> parameterMetadatas,
        BinaryExpression<IParameterFilter> filterExpression)
    {
        // When a part number, or a parameter code inside it, comes from both sides, the left
        // side's container and parameter value win. Concat puts the left results first and First
        // takes them.
        var leftFiltered = GetMethodFromFilterExpression(filterExpression.Left).Invoke(mainSoftwareContainers, parameterMetadatas);
        var rightFiltered = GetMethodFromFilterExpression(filterExpression.Right).Invoke(mainSoftwareContainers, parameterMetadatas);
        // Part numbers present in both results are merged into one container holding the
        // parameters of both sides. Both sides run on the same unfiltered input,
        // so the result is a union, not a narrowing.
        return leftFiltered.Concat(rightFiltered).GroupBy(x => x.Key).ToDictionary(g => g.Key, g => g.First().Value.Clone<IMainSoftware, MainSoftware>(c => c.Parameters = g.SelectMany(x => x.Value.Parameters).GroupBy(p => p.Key).ToDictionary(p => p.Key, p => p.First().Value)));
    }

    private static List<uint> ParseMswPartNumbers(IEnumerable<string> msws)
    {
        // Strings that do not parse as an unsigned integer, such as "abc", are dropped without
        // error. Duplicates are kept, so ["12", "x", "12"] gives [12, 12].
        return msws
            .Select(msw => new { msw, mswPn = uint.TryParse(msw, out var partNumber) ? partNumber : (uint?)null })
            .Where(b => b.mswPn.HasValue)
            .Select(b => b.mswPn.Value)
            .ToList();
    }

    private static IReadOnlyDictionary<string, IParameterMetadata> FilterParameterMetadatasByPolicy(
        IReadOnlyDictionary<string, IParameterMetadata> parameterMetadatas,
        PolicyFlags policyFlags)
    {
        // A metadata entry is kept only if its Policy is set and shares at least one bit with the
        // requested flags. For example, with Policy 0b0101 and flags 0b0100 the entry stays, and
        // with no Policy it is dropped.
        return parameterMetadatas.Where(pm => pm.Value.Policy.HasValue && (pm.Value.Policy.Value & policyFlags) > 0).ToDictionary(x => x.Key, x => x.Value);
    }

    private static IReadOnlyDictionary<uint/*VBU/MSW partnumber*/, IMainSoftware> FilterParameterMetadatasByPolicy(
        IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers,
        IReadOnlyDictionary<string, IParameterMetadata> parameterMetadatas,
        ParameterPolicyFilter parameterPolicyFilter)
    {
        // Distinct non-null policies are OR-ed into one mask, so flags 1 and 4 give 5. Aggregate
        // without a seed throws InvalidOperationException when there is no non-null policy.
        var policyFlags = parameterPolicyFilter.Policies.Where(p => p is not null).Select(p => p.Flags).Distinct().Aggregate((ini, aggr) => ini |= aggr);
        var filteredParameterMetadatas = FilterParameterMetadatasByPolicy(parameterMetadatas, (PolicyFlags)policyFlags);
        // Parameter codes come from the surviving metadata definitions. Matching them against
        // container parameter keys below uses List.Contains, which is case-sensitive, unlike the
        // code filter in GetMainSoftwareContainers.
        var filteredParameterCodes = filteredParameterMetadatas.Select(fpm => fpm.Value.Definition.ParameterCode).Distinct().ToList();
        var mainSoftwareContainersDictionary = new Dictionary<uint, IMainSoftware>(mainSoftwareContainers.Count);
        // Every input container is kept, even one left with no parameters. Only its Parameters
        // collection is narrowed.
        foreach (var container in mainSoftwareContainers)
        {
            var parameterList = container.Value.Parameters.Where(p => filteredParameterCodes.Contains(p.Key)).ToDictionary(x => x.Key, x => x.Value);
            var filteredContainer = container.Value.Clone<IMainSoftware, MainSoftware>(c => c.Parameters = parameterList);
            mainSoftwareContainersDictionary.Add(container.Key, filteredContainer);
        }

        return mainSoftwareContainersDictionary;
    }

    private static IReadOnlyDictionary<uint/*VBU/MSW partnumber*/, IMainSoftware> FilterMainSoftwareContainersByDog(
        IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers,
        IReadOnlyDictionary<string, IParameterMetadata> parameterMetadatas,
        DiagnosticObjectGroupFilter dogFilter)
    {
        // Cast throws InvalidCastException if an Inclusive entry is not a DiagnosticObjectGroup.
        // Duplicate ids are removed before lookup.
        var dogIds = dogFilter.Inclusive.Cast<DiagnosticObjectGroup>().Select(x => x.Id).Distinct().ToList();
        var filteredParameterMetadatas = FilterParameterMetadatasByDog(parameterMetadatas, dogIds);
        var filteredParameterCodes = filteredParameterMetadatas.Select(fpm => fpm.Value.Definition.ParameterCode).Distinct().ToList();

        var mainSoftwareContainersDictionary = new Dictionary<uint, IMainSoftware>(mainSoftwareContainers.Count);
        // Same narrowing as the policy filter: every container stays, holding only parameters
        // whose code appears in the group-filtered metadata.
        foreach (var container in mainSoftwareContainers)
        {
            var parameterList = container.Value.Parameters.Where(p => filteredParameterCodes.Contains(p.Key)).ToDictionary(x => x.Key, x => x.Value);
            var filteredContainer = container.Value.Clone<IMainSoftware, MainSoftware>(c => c.Parameters = parameterList);
            mainSoftwareContainersDictionary.Add(container.Key, filteredContainer);
        }

        return mainSoftwareContainersDictionary;
    }

    private static IReadOnlyDictionary<uint/*VBU/MSW partnumber*/, IMainSoftware> FilterMainSoftwareContainersByMswPartNumbers(
        IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers,
        List<uint> mswPartNumbers)
    {
        // Containers are dropped or kept whole, not cloned. An empty part-number list yields an
        // empty result.
        return mainSoftwareContainers.Where(msw => mswPartNumbers.Contains(msw.Key)).ToDictionary(x => x.Key, x => x.Value);
    }

    private static IReadOnlyDictionary<uint, IMainSoftware> GetMainSoftwareContainers(
        IReadOnlyDictionary<uint, IMainSoftware> mainSoftwareContainers,
        List<string> parameterCodes)
    {
        var mainSoftwareContainersDictionary = new Dictionary<uint, IMainSoftware>(mainSoftwareContainers.Count);
        foreach (var container in mainSoftwareContainers)
        {
            // A null or empty code list keeps all parameters, copied into a new dictionary.
            // Otherwise matching ignores case, so the code "ab12" keeps a parameter keyed "AB12".
            var parameterList = parameterCodes != null && parameterCodes.Count != 0
                ? container.Value.Parameters.Where(p => parameterCodes.Contains(p.Key, StringComparer.OrdinalIgnoreCase)).ToDictionary(x => x.Key, x => x.Value)
                : container.Value.Parameters.ToDictionary(x => x.Key, x => x.Value);
            var filteredContainer = container.Value.Clone<IMainSoftware, MainSoftware>(c => c.Parameters = parameterList);
            mainSoftwareContainersDictionary.Add(container.Key, filteredContainer);
        }
        return mainSoftwareContainersDictionary;
    }
    /// <summary>
    /// Turns a parameter filter expression into the filter method it stands for: And and Or nodes
    /// combine their sides, True keeps all, False keeps none, and each single filter selects its
    /// own narrowing.
    /// </summary>
    private static Func<IReadOnlyDictionary<uint, IMainSoftware>, IReadOnlyDictionary<string, IParameterMetadata>, IReadOnlyDictionary<uint, IMainSoftware>> GetMethodFromFilterExpression(
        FilterExpression<IParameterFilter> filterExpression)
    {
        // A null expression acts like True and returns the input unchanged. A BinaryExpression
        // whose operation is neither And nor Or matches no typed arm and reaches the final arm,
        // which throws. The node-family filter uses only the part-number half of each pair, so it
        // selects containers but leaves their parameters as they are.
        return filterExpression switch
        {
            null or TrueConstant<IParameterFilter> => (msws, _) => msws,
            FalseConstant<IParameterFilter> => (_, _) => new Dictionary<uint, IMainSoftware>(),
            BinaryExpression<IParameterFilter> { OpType: FilterExpression<IParameterFilter>.Operation.And } and => (msws, pms) => ApplyAndFilterExpression(msws, pms, and),
            BinaryExpression<IParameterFilter> { OpType: FilterExpression<IParameterFilter>.Operation.Or } or => (msws, pms) => ApplyOrFilterExpression(msws, pms, or),
            SingleExpression<IParameterFilter> single => single.FilterObject switch
            {
                ParameterCodeFilter codeFilter => (msws, _) => GetMainSoftwareContainers(msws, codeFilter.ParameterCodes),
                ParameterPolicyFilter policyFilter => (msws, pms) => FilterParameterMetadatasByPolicy(msws, pms, policyFilter),
                DiagnosticObjectGroupFilter dogFilter => (msws, pms) => FilterMainSoftwareContainersByDog(msws, pms, dogFilter),
                // The main softwares named keep their containers; their node names then narrow the parameters.
                ParameterMswNodeNameFilter nodeNameFilter => (msws, _) => FilterByMswNodeNameFilter(
                    FilterMainSoftwareContainersByMswPartNumbers(msws, ParseMswPartNumbers(nodeNameFilter.MswsAndNodeNames.Select(pair => pair.first))),
                    nodeNameFilter),
                ParameterMswNodeFamilyFilter familyFilter => (msws, _) => FilterMainSoftwareContainersByMswPartNumbers(msws, ParseMswPartNumbers(familyFilter.MswsAndFamilies.Select(pair => pair.first))),
                var other => throw new NotSupportedException($"Parameter filter {other.GetType().Name} is not supported by this data source"),
            },
            _ => throw new NotSupportedException($"Parameter filter expression {filterExpression.OpType} is not supported by this data source"),
        };
    }

    /// <summary>
    /// Turns a test filter expression into the filter method it stands for: the main software
    /// filters keep the containers they name, the test code filter narrows each container's routines.
    /// </summary>
    private static Func<IReadOnlyDictionary<uint, IMainSoftware>, IReadOnlyDictionary<string, IRoutineMetadata>, IReadOnlyDictionary<uint, IMainSoftware>> GetMethodFromFilterExpression(
        FilterExpression<ITestFilter>? filterExpression)
    {
        // Works like the parameter version. And applies the right side, then the left on its
        // output. Or runs both sides on the same input and concatenates the results without
        // merging containers. TestMswFilter and TestMswNodeFamilyFilter keep only the containers
        // whose part numbers parse from their strings. TestCodeFilter keeps every container and
        // narrows each one's routines to keys listed in OvtCodes, so a container with no listed
        // routines remains with an empty routine set.
        return filterExpression switch
        {
            null or TrueConstant<ITestFilter> => (msws, _) => msws,
            FalseConstant<ITestFilter> => (_, _) => new Dictionary<uint, IMainSoftware>(),
            BinaryExpression<ITestFilter> { OpType: FilterExpression<ITestFilter>.Operation.And } and => (msws, rms) =>
                GetMethodFromFilterExpression(and.Left).Invoke(GetMethodFromFilterExpression(and.Right).Invoke(msws, rms), rms),
            BinaryExpression<ITestFilter> { OpType: FilterExpression<ITestFilter>.Operation.Or } or => (msws, rms) =>
                GetMethodFromFilterExpression(or.Left).Invoke(msws, rms).Concat(GetMethodFromFilterExpression(or.Right).Invoke(msws, rms)).ToDictionary(x => x.Key, x => x.Value),
            SingleExpression<ITestFilter> single => single.FilterObject switch
            {
                TestMswFilter mswFilter => (msws, _) => FilterMainSoftwareContainersByMswPartNumbers(msws, ParseMswPartNumbers(mswFilter.MainSoftwares)),
                TestMswNodeFamilyFilter familyFilter => (msws, _) => FilterMainSoftwareContainersByMswPartNumbers(msws, ParseMswPartNumbers(familyFilter.MswsAndFamilies.Select(pair => pair.first))),
                TestCodeFilter codeFilter => (msws, _) => msws.ToDictionary(
                    x => x.Key,
                    x => x.Value.Clone<IMainSoftware, MainSoftware>(c => c.Routines = x.Value.Routines.Where(r => codeFilter.OvtCodes.Contains(r.Key)).ToDictionary(r => r.Key, r => r.Value))),
                var other => throw new NotSupportedException($"Test filter {other.GetType().Name} is not supported by this data source"),
            },
            _ => throw new NotSupportedException($"Test filter expression {filterExpression.OpType} is not supported by this data source"),
        };
    }
}
