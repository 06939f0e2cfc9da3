/*
 * Converts a Tea2Plus parameter-monitoring response into core monitor results for the AutoMapper
 * profile. A response-level error or a missing value map gives a single result that holds only
 * progress and error. Otherwise each entry becomes per-node value outputs or an error output, and
 * these are grouped into one result per parameter id. Nested conversions go through the context
 * mapper, so they depend on the profile's other mappings.
 */
using System.Collections.Generic;
using System.Linq;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Extensions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

/// <summary>
/// Diese Klasse beschreibt die Mappings aus der ApciPlusWrapper-Bibliothek (Domain) zu den ValueObjects der Core-Bibliothek.
/// </summary>
internal partial class ApciPlusWrapperToValueObjectProfile : AutoMapper.Profile
{
    private IReadOnlyList<MonitorParametersResult> ConvertTea2PlusMonitorParametersResult(ITea2PlusParameterMonitoringResponse src,
        IReadOnlyList<MonitorParametersResult> dest, AutoMapper.ResolutionContext ctx)
    {
        if (src is null)
        {
            // A null source leaves the existing destination untouched.
            return dest;
        }

        // A response-level error takes precedence over any monitoring values, which are then
        // ignored.
        if (src.Error is not null)
        {
            return new List<MonitorParametersResult>
            {
                new()
                {
                    Progress = src.Progress,
                    Error = ctx.Mapper.Map<ExceptionBase>(src.Error),
                },
            };
        }

        // Without a value map the caller still receives the progress, as one result with no
        // parameter.
        if (src.MonitoringValues is null)
        {
            return new List<MonitorParametersResult>
            {
                new()
                {
                    Progress = src.Progress,
                },
            };
        }

        var parameterValueForGroupedParameter = new List<KeyValuePair<IParameterId, IListParameterOutput>>();

        // Entries are split by their own error. Both queries are lazy and each is enumerated once
        // below.
        var monitoringValues = src.MonitoringValues.Where(m => m.Value.Error == null);
        var monitoringValuesWithError = src.MonitoringValues.Where(m => m.Value.Error != null);

        // Each successful entry yields one output per source node, so an entry with three source
        // nodes gives three pairs sharing one parameter id.
        var result = monitoringValues
            .SelectMany(monitoringValue => monitoringValue.Key.SourceNodes, (monitoringValue, sourceNode) => (monitoringValue, sourceNode))
            .Select(a => (a.monitoringValue, a.sourceNode, parameterId: ctx.Mapper.Map<IParameterId>(a.monitoringValue.Key.Id)))
            .Select(a => (a.monitoringValue, a.parameterId, output: new ListParameterOutput
            {
                NodeId = ctx.Mapper.Map<ElvaRo.Core.ValueObjects.NodeAggregate.INodeId>(a.sourceNode),
                Value = ctx.Mapper.Map<IValue>(a.monitoringValue.Value.Value),
            }))
            .Select(a => new KeyValuePair<IParameterId, IListParameterOutput>(a.parameterId, a.output))
            .ToList();

        parameterValueForGroupedParameter.AddRange(result);

        // A failed entry yields a single output with only the error set, however many source nodes
        // it has.
        var resultWithError = monitoringValuesWithError
            .Select(e => (e, parameterId: ctx.Mapper.Map<IParameterId>(e.Key.Id)))
            .Select(a => (a.e, a.parameterId, error: ctx.Mapper.Map<ExceptionBase?>(a.e.Value.Error)))
            .Select(a => (a.e, a.parameterId, a.error, output: new ListParameterOutput
            {
                ProdComException = a.error,
            }))
            .Select(a => new KeyValuePair<IParameterId, IListParameterOutput>(a.parameterId, a.output))
            .ToList();

        parameterValueForGroupedParameter.AddRange(resultWithError);

        // Grouping uses equality of the mapped ids, and value outputs come before error outputs
        // within a group. Distinct drops outputs that compare equal, and Progress is left unset
        // here.
        return parameterValueForGroupedParameter
            .GroupBy(pc => pc.Key)
            .Select(g => new MonitorParametersResult()
            {
                Parameter = new Parameter()
                {
                    Id = g.Key,
                    ParameterValues = g.Select(x => x.Value).Distinct().ToList(),
                },
            }).ToList();
    }
}
