/*
 * Turns a parameter-listing response from the APCI-plus wrapper into a list of
 * ListParametersResult value objects as part of an AutoMapper profile. The nested value objects
 * are mapped through ctx.Mapper. A missing response, a top-level error or a missing parameter
 * block each short-circuit to a simple result. Otherwise successful outputs and error outputs are
 * gathered as parameter-id/output pairs and merged by id, giving one result per parameter.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.SharedKernel;
using ElvaRo.SharedKernel.Exceptions;
using ExceptionBase = ElvaRo.SharedKernel.Exceptions.ExceptionBase;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;

namespace ElvaRo.Core.ActorModel.Services.Mapper
{
    internal partial class ApciPlusWrapperToValueObjectProfile : Profile
    {
        private IReadOnlyList<ListParametersResult> ConvertParameterResponseToListParametersResults(
            ElvaRo.ApciPlusWrapper.Commands.Parameter.IParameterResponse? src,
            IReadOnlyList<ListParametersResult>? dest,
            ResolutionContext ctx)
        {
            // With no source response the existing destination is passed back unchanged, and that
            // destination may itself be null.
            if (src == null)
                return dest;

            // A top-level error takes precedence: one entry carries only progress and the mapped
            // error, and any parameter results are ignored.
            if (src.Error != null)
            {
                return new List<ListParametersResult>
                {
                    new ()
                    {
                        Progress = src.Progress,
                        Error = ctx.Mapper.Map<ExceptionBase>(src.Error),
                    },
                };
            }

            // Without a parameter block, a single progress-only entry is returned.
            if (src.ParameterResults == null)
            {
                return new List<ListParametersResult>
                {
                    new ()
                    {
                        Progress = src.Progress,
                    },
                };
            }

            List<KeyValuePair<IParameterId, IListParameterOutput>> results = new();
            if (!src.ParameterResults.Parameters.IsNullOrEmpty())
            {
                // Each parameter is paired with every one of its source nodes. For example, a
                // parameter with nodes N1 and N2 yields two pairs sharing one mapped id, each
                // holding its node and the parameter's value.
                var parameterResults = src.ParameterResults.Parameters.SelectMany(
                        p => p.SourceNodes,
                        (p, sn) => new { p, sn })
                    .Select(a => new
                    {
                        a,
                        pId = ctx.Mapper.Map<IParameterId>(a.p.Id),
                    })
                    .Select(a => new
                    {
                        a,
                        output = new ListParameterOutput
                        {
                            NodeId = ctx.Mapper.Map<Core.ValueObjects.NodeAggregate.INodeId>(a.a.sn),
                            Value = ctx.Mapper.Map<Core.ValueObjects.ValueAggregate.IValue>(a.a.p.Value),
                        },
                    })
                    .Select(a =>
                        KeyValuePair.Create(a.a.pId, (IListParameterOutput)a.output))
                    .ToList();

                results.AddRange(parameterResults);
            }

            if (!src.ParameterResults.Errors.IsNullOrEmpty())
            {
                // ExtractResults expands each error into the same id/output pair shape, so errors
                // merge with successful outputs for the same id below.
                var parameterErrors = src.ParameterResults.Errors.SelectMany(
                        e => ExtractResults(e, ctx),
                        (e, kvp) => kvp)
                    .ToList();
                results.AddRange(parameterErrors);
            }

            // Grouping relies on IParameterId equality, and Distinct drops repeated outputs by
            // their own equality. Progress is not set on these entries, and no pairs yield an
            // empty list.
            return results
                .GroupBy(pc => pc.Key)
                .Select(
                    g => new ListParametersResult
                    {
                        Parameter = new Core.ValueObjects.ParameterAggregate.Parameter
                        {
                            Id = g.Key,
                            ParameterValues = g.Select(x => x.Value)
                                .Distinct()
                                .ToList(),
                        },
                    })
                .ToList();
        }
    }
}
