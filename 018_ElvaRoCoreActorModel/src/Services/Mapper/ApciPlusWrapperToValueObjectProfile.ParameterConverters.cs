/*
 * Converts parameter, value and write-response objects from the ApciPlusWrapper side into core
 * value objects during AutoMapper mapping. Each converter returns the given destination unchanged
 * when its source is null. Otherwise it builds new objects and passes nested conversions back to
 * ctx.Mapper, so other registered maps handle values, node ids, exceptions and parameter ids.
 * Scalar records become typed values with a unit caption, and a parameter becomes one list entry
 * per source node. Parameter ids are sorted into Pid, Ppid or Doid by the prefix of their code,
 * and a write response becomes a flat list of results that all carry the response's progress.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using IParameter = ElvaRo.ApciPlusWrapper.Domain.IParameter;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using Tuple = System.Tuple;

#endregion Imports

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal partial class ApciPlusWrapperToValueObjectProfile : Profile
{
    #region Private Methods

    /// <summary>
    /// Picks the value class from the runtime type of the boxed scalar, so an int 5 becomes an
    /// IntegerValue holding 5. Any type not listed, such as decimal, throws
    /// AutoMapperMappingException.
    /// </summary>
    private IValue ConvertScalarRecordToScalarValue(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IScalarRecord? src, IValue? dest)
    {
        // A record without an inner value yields dest as it was, so an existing destination is
        // kept.
        if (src?.Value?.Value == null) return dest;

        // The unit id is passed even when Unit is null, so in that case the caption lookup
        // receives null.
        var unitAsString = UnitConstants.GetCaptionById(src.Unit?.Id);

        return src.Value.Value switch
        {
            sbyte v => new SByteValue { Value = v, Unit = unitAsString },
            byte v => new ByteValue { Value = v, Unit = unitAsString },
            short v => new ShortValue { Value = v, Unit = unitAsString },
            ushort v => new UShortValue { Value = v, Unit = unitAsString },
            int v => new IntegerValue { Value = v, Unit = unitAsString },
            uint v => new UIntegerValue { Value = v, Unit = unitAsString },
            long v => new LongValue { Value = v, Unit = unitAsString },
            ulong v => new ULongValue { Value = v, Unit = unitAsString },
            float v => new FloatValue { Value = v, Unit = unitAsString },
            double v => new DoubleValue { Value = v, Unit = unitAsString },
            _ => throw new AutoMapperMappingException($"'{src.Value.Value.GetType().FullName}' can NOT be converted.")
        };
    }

    private IReadOnlyList<ListParameterOutput> ConvertParameterToListParameterOutput(IParameter src, IReadOnlyList<ListParameterOutput>? dest, ResolutionContext ctx)
    {
        if (src == null) return dest;

        // The value is mapped once, and that same instance is shared by every entry built below.
        var mappedValue = ctx.Mapper.Map<IValue>(src.Value);

        // Without source nodes, a single entry with no NodeId is returned.
        if (src.SourceNodes.IsNullOrEmpty())
            return new[] { new ListParameterOutput { Value = mappedValue } };

        // One entry per mapped node id: three source nodes give three entries, each with its own
        // NodeId and the shared value.
        var sourceNodes = ctx.Mapper.Map<IReadOnlyList<Core.ValueObjects.NodeAggregate.INodeId>>(src.SourceNodes);
        var output = new List<ListParameterOutput>(sourceNodes.Count);

        foreach (var nodeId in sourceNodes)
        {
            var listParameter = new ListParameterOutput
            {
                NodeId = nodeId,
                Value = mappedValue
            };

            output.Add(listParameter);
        }

        return output;
    }

    private IParameterId ConvertParameterIdToParameterId(ElvaRo.ApciPlusWrapper.Domain.IParameterId src, IParameterId? dest, ResolutionContext ctx)
    {
        if (src == null) return dest;

        if (src is ElvaRo.ApciPlusWrapper.Domain.ITea2ParameterId tea2ParameterId)
        {
            string codeStr;
            // Example: "PID 42" loses its first three characters to " 42", which is trimmed and
            // parsed to 42, giving a Pid with Number 42. ushort.Parse throws for text that isn't a
            // number or for values above 65535.
            if (tea2ParameterId.Code.StartsWith("PID", StringComparison.InvariantCultureIgnoreCase))
            {
                codeStr = tea2ParameterId.Code;
                var tea2PidNumberStr = codeStr.Substring(3, codeStr.Length - 3).Trim();
                var code = ushort.Parse(tea2PidNumberStr);
                return new Pid { Number = code };
            }

            // This check can't be reached by a PID code, because "PPID" does not start with "PID".
            if (tea2ParameterId.Code.StartsWith("PPID", StringComparison.InvariantCultureIgnoreCase))
            {
                codeStr = tea2ParameterId.Code;
                var tea2PpidNumberStr = codeStr.Substring(4, codeStr.Length - 4).Trim();
                var code = ushort.Parse(tea2PpidNumberStr);
                return new Ppid { Number = code };
            }
        }

        // Ids that are not Tea2, and Tea2 codes with neither prefix, become a Doid that keeps the
        // raw code.
        return new Doid { Code = src.Code };
    }

    private ListParametersResult ConvertTupleListParametersResult(Tuple<IParameter, ElvaRo.ApciPlusWrapper.Exceptions.ParameterException> src, ListParametersResult dest, ResolutionContext ctx)
    {
        if (src == null) return dest;

        // Item1 is mapped as the parameter and Item2 as the error, each on its own, so a result
        // can carry either, both or neither.
        return new ListParametersResult
        {
            Error = ctx.Mapper.Map<ExceptionBase>(src.Item2),
            Parameter = ctx.Mapper.Map<ValueObjects.ParameterAggregate.IParameter>(src.Item1)
        };
    }

    private IReadOnlyList<WriteParametersResult> ConvertTea2PlusParameterUpdateResponseToWriteParameterResult(ITea2PlusParameterUpdateResponse src, IReadOnlyList<WriteParametersResult>? dest, ResolutionContext ctx)
    {
        if (src == null) return dest;

        // A response-level error stops here: one result with the progress and the error, and any
        // per-parameter results are not read.
        if (src.Error != null)
            return new List<WriteParametersResult>
            {
                    new() { Progress = src.Progress, Error = ctx.Mapper.Map<ExceptionBase>(src.Error) }
            };

        // With no update results, a single result with only the progress is returned.
        if (src.ParameterUpdateResults == null)
            return new List<WriteParametersResult>
            {
                    new() { Progress = src.Progress }
            };

        var results = new List<WriteParametersResult>();
        // Top-level parameter errors are added first. Missing-metadata errors become
        // MissingParameterException and take their id from that exception; all other errors become
        // NotAbleToWriteParameterException with the error's own id.
        foreach (var paramErr in src.ParameterUpdateResults.Errors.ToEmptyIfNull())
        {
            if (paramErr.ParameterUpdateMissingParameterMetadataException != null)
                results.Add(new WriteParametersResult
                {
                    Error = (ExceptionBase)ctx.Mapper.Map<ElvaRo.Core.Exceptions.MissingParameterException>(
                        paramErr.ParameterUpdateMissingParameterMetadataException),
                    ParameterId = ctx.Mapper.Map<IParameterId>(paramErr.ParameterUpdateMissingParameterMetadataException.ParameterId),
                    Progress = src.Progress
                });
            else
                results.Add(new WriteParametersResult
                {
                    Error = (ExceptionBase)ctx.Mapper.Map<ElvaRo.Core.Exceptions.NotAbleToWriteParameterException>(paramErr),
                    ParameterId = ctx.Mapper.Map<IParameterId>(paramErr.ParameterId)!,
                    Progress = src.Progress
                });
        }

        // Then, node by node, each updated parameter is added as a success with no Error, followed
        // by that node's errors.
        foreach (var updNode in src.ParameterUpdateResults.UpdateNodes.ToEmptyIfNull())
        {
            // Write results per updated param (success only)
            foreach (var updParam in updNode.Parameters)
                results.Add(new WriteParametersResult
                {
                    ParameterId = ctx.Mapper.Map<IParameterId>(updParam.Id),
                    Progress = src.Progress
                });

            // Write results from param errors
            foreach (var paramErr in updNode.Errors.ToEmptyIfNull())
                results.Add(new WriteParametersResult
                {
                    ParameterId = ctx.Mapper.Map<IParameterId>(paramErr.ParameterId),
                    Progress = src.Progress,
                    Error = new ElvaRo.Core.Exceptions.NotAbleToWriteParameterException(paramErr.Message, paramErr)
                });
        }

        return results;
    }

    #endregion Private Methods
}
