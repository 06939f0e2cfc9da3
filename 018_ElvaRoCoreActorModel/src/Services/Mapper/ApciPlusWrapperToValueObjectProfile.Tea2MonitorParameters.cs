/*
 * Turns a TEA2 parameter-monitoring response into monitor-parameter results, using the AutoMapper
 * resolution context for every nested conversion. A null source, a response-level error or missing
 * monitoring values each end the conversion early. Otherwise each monitoring entry becomes one or
 * more outputs, which are then grouped into one result per mapped parameter id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;

namespace ElvaRo.Core.ActorModel.Services.Mapper
{
    internal partial class ApciPlusWrapperToValueObjectProfile : Profile
    {


        private IReadOnlyList<Core.Interfaces.Results.MonitorParametersResult> ConvertTea2MonitorParametersResult(
            ITea2ParameterMonitoringResponse src, IReadOnlyList<Core.Interfaces.Results.MonitorParametersResult> dest,
            ResolutionContext ctx)
        {

            if (src is null)
            {
                // With no source, the destination list AutoMapper passed in is handed back
                // unchanged.
                return dest;
            }


            if (src.Error is not null)
            {
                // A response-level error yields exactly one result with progress and the mapped
                // exception, and no parameter, so per-value data is ignored.
                return
                [
                    new Core.Interfaces.Results.MonitorParametersResult
                    {
                        Progress = src.Progress,
                        Error = ctx.Mapper.Map<global::ElvaRo.SharedKernel.Exceptions.ExceptionBase>(src.Error)
                    }
                ];
            }

            if (src.MonitoringValues is null)
            {
                // Without monitoring values, the caller still receives progress in a single
                // result.
                return
                [
                    new Core.Interfaces.Results.MonitorParametersResult
                    {
                        Progress = src.Progress
                    }
                ];
            }

            var parameterOutputList = new List<KeyValuePair<IParameterId, IListParameterOutput>>();

            // This query and the next split the same entries on whether their error is null, so
            // each entry lands in exactly one of them.
            var parametersWithSuccessfulMonitoringValue = src.MonitoringValues
                .Where(m => m.Value.Error is null);

            var parametersWithExceptionInMonitoringValue = src.MonitoringValues
                .Where(m => m.Value.Error is not null);

            // A successful entry gives one output per source node. For example, two source nodes
            // give two outputs with the same value and different node ids. An entry with no source
            // nodes gives none.
            var successfulReadParameterOutputs = parametersWithSuccessfulMonitoringValue.SelectMany(
                    monitoringValue => monitoringValue.Key.SourceNodes,
                    (monitoringValue, sourceNode) => (monitoringValue, sourceNode))
                .Select(a => (a.monitoringValue, a.sourceNode, parameterId: ctx.Mapper.Map<IParameterId>(a.monitoringValue.Key.Id)))
                .Select(a => (a.monitoringValue, a.parameterId,
                    output: new ListParameterOutput
                    {
                        NodeId = ctx.Mapper.Map<INodeId>(a.sourceNode),
                        Value = ctx.Mapper.Map<IValue>(a.monitoringValue.Value.Value)
                    }))
                .Select(a => KeyValuePair.Create(a.parameterId, (IListParameterOutput)a.output));

            // The queries are lazy, so the mapping runs here, while the list is being filled.
            parameterOutputList.AddRange(successfulReadParameterOutputs);


            // A failed entry gives a single output that holds only the mapped exception, with no
            // node id, whatever its source nodes are.
            var failedReadParameterOutputs = parametersWithExceptionInMonitoringValue
                .Select(e => (e, parameterId: ctx.Mapper.Map<IParameterId>(e.Key.Id)))
                .Select(e => (e, error: ctx.Mapper.Map<global::ElvaRo.SharedKernel.Exceptions.ExceptionBase>(e.e.Value.Error)))
                .Select(a => (a.e, error: a.error,
                    output: new ListParameterOutput
                    {
                        ProdComException = a.error
                    }))
                .Select(a => KeyValuePair.Create(a.e.parameterId, (IListParameterOutput)a.output));

            parameterOutputList.AddRange(failedReadParameterOutputs);


            // Grouping depends on the equality of the mapped parameter ids, and Distinct on the
            // equality of the outputs. Results built in this branch carry no progress.
            return
                parameterOutputList.GroupBy(pc => pc.Key).Select(g =>
                        new Core.Interfaces.Results.MonitorParametersResult
                        {
                            Parameter = new Parameter
                            {
                                Id = g.Key,
                                ParameterValues = g.Select(x => x.Value).Distinct().ToList()
                            }
                        }
                    )
                    .ToList();
        }

    }
}
