/*
 * Converts responses and records from the ApciPlusWrapper layer into Core result and value
 * objects, using AutoMapper's custom-converter shape of source, existing destination and
 * ResolutionContext. Most converters return the incoming dest unchanged when the source is null or
 * has nothing to convert, so the caller's default stays in place. Nested members such as errors,
 * node ids, parameter ids and values are passed back to ctx.Mapper, so this code depends on maps
 * for those types being registered in the same configuration. Converters for related command
 * families often share one flow and differ only in small details.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrimitiveDataType = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.PrimitiveDataType;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;


namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal partial class ApciPlusWrapperToValueObjectProfile : Profile
{
    #region Custom ITea2PlusDoipEntityResponse to DoipEntityResult

    /// <summary>
    /// Only the first DoIP entity's Ip is kept and any further entities are ignored; Progress is
    /// copied from the response itself.
    /// </summary>
    private Core.Interfaces.Results.DoipEntityResult ConvertDoipEntityResult(
        ITea2PlusDoipEntityResponse src,
        Core.Interfaces.Results.DoipEntityResult dest,
        ResolutionContext ctx)
    {
        if (src == null) return dest;
        if (src.DoipEntities.IsNullOrEmpty()) return dest;

        return new Core.Interfaces.Results.DoipEntityResult
        {
            Ip = src.DoipEntities[0].Ip,
            Progress = src.Progress
        };
    }

    #endregion ITea2PlusDoipEntityResponse to DoipEntityResult

    #region Custom ToExceptionBase

    /// <summary>
    /// The error is mapped only when at least one entity was reported, so an error on a response
    /// with no entities leaves dest in place.
    /// </summary>
    private ExceptionBase ConvertTea2PlusDoipEntityResponseToExceptionBase(ITea2PlusDoipEntityResponse src,
        ExceptionBase dest, ResolutionContext ctx)
    {
        if (src.DoipEntities.IsNullOrEmpty()) return dest;
        if (src.Error == null) return dest;
        return ctx.Mapper.Map<ExceptionBase>(src.Error);
    }

    /// <summary>
    /// Three fault-clearing converters share this logic: a null response or an empty Result list
    /// yields dest, otherwise the first result that carries an Error is mapped. If the list has
    /// items but none has an Error, FirstOrDefault yields null rather than dest.
    /// </summary>
    private ExceptionBase ConvertTea2FaultClearingResponseToExceptionBase(
        ITea2FaultClearingResponse src, ExceptionBase dest, ResolutionContext ctx)

       => src?.Result is not { Count: > 0 } ? dest :
           src.Result
                  .Where(r => r?.Error is not null)
                  .Select(r => ctx.Mapper.Map<ExceptionBase>(r.Error))
                  .FirstOrDefault();

    private ExceptionBase ConvertTea2PlusFaultClearingResponseToExceptionBase(
        ITea2PlusFaultClearingResponse src, ExceptionBase dest, ResolutionContext ctx)

       => src?.Result is not { Count: > 0 } ? dest :
           src.Result
              .Where(r => r?.Error is not null)
              .Select(r => ctx.Mapper.Map<ExceptionBase>(r.Error))
              .FirstOrDefault();

    private ExceptionBase ConvertTea2PlusVehicleFaultClearingResponseToExceptionBase(
        ITea2PlusVehicleFaultClearingResponse src, ExceptionBase dest, ResolutionContext ctx)

       => src?.Result is not { Count: > 0 } ? dest :
           src.Result
              .Where(r => r?.Error is not null)
              .Select(r => ctx.Mapper.Map<ExceptionBase>(r.Error))
              .FirstOrDefault();
    #endregion Custom ToExceptionBase

    #region Custom ITea2Parameter to WriteParameterInput convertor

    /// <summary>
    /// Flattens parameters across their source nodes, producing one WriteParameterInput per
    /// parameter and node pair, each with a one-entry dictionary. For example, parameters with
    /// SourceNodes [A, B] and [C] give three inputs: A and B with the first value, and C with the
    /// second. The chained anonymous projections only carry the parameter id and value forward to
    /// the final Select.
    /// </summary>
    private IReadOnlyList<WriteParameterInput> ConvertTea2ParameterToWriteParameterInput(
        IReadOnlyList<ITea2Parameter> src,
        IReadOnlyList<WriteParameterInput> dest,
        ResolutionContext ctx)
    {
        if (src == null || !src.Any()) return dest;

        return src.SelectMany(parameter => parameter.SourceNodes, (parameter, nodeId) => new { parameter, nodeId })
            .Select(a => new { a, parameterId = a.parameter.Id })
            .Select(a => new { a, value = a.a.parameter.Value })
            .Select(a => new WriteParameterInput
            {
                NodeId = ctx.Mapper.Map<INodeId>(a.a.a.nodeId),
                ParameterFilters = new Dictionary<IParameterId, IValue>
                {
                    {ctx.Mapper.Map<IParameterId>(a.a.parameterId), ctx.Mapper.Map<IValue>(a.value)}
                }
            })
            .ToList();
    }

    #endregion Custom ITea2Parameter to WriteParameterInput convertor

    #region Custom Protocol Mappings

    /// <summary>
    /// The first matching switch arm wins, so arm order matters if a source implements more than
    /// one of these interfaces. A null source returns null rather than dest, and any other protocol
    /// type throws ArgumentOutOfRangeException.
    /// </summary>
    private Core.ValueObjects.ArchitectureAggregate.IProtocol ConvertProtocol(ApciPlusWrapper.Domain.IProtocol src, Core.ValueObjects.ArchitectureAggregate.IProtocol dest, ResolutionContext ctx)
    {
        if (src == null) return null;

        return src switch
        {
            ApciPlusWrapper.Domain.IIso15765Protocol iso15765Protocol => ctx.Mapper.Map<Core.ValueObjects.ArchitectureAggregate.IIso15765Protocol>(iso15765Protocol),
            ISaeJ1587Protocol saeJ1587Protocol => ctx.Mapper.Map<IJ1587Protocol>(saeJ1587Protocol),
            ISaeJ1939Protocol saeJ1939Protocol => ctx.Mapper.Map<IJ1939Protocol>(saeJ1939Protocol),
            ApciPlusWrapper.Domain.IIso13400Protocol saeIso13400Protocol => ctx.Mapper.Map<Core.ValueObjects.ArchitectureAggregate.IIso13400Protocol>(saeIso13400Protocol),
            _ => throw new ArgumentOutOfRangeException($"Protocol NOT supported: '{src}'")
        };
    }

    #endregion Custom Protocol Mappings

    #region Custom ParameterControlResponse to ControlParametersResult convertor

    /// <summary>
    /// There are three outcomes. A top-level Error gives one result holding that error and
    /// Progress. Missing ParameterControlResults gives one result with Progress only. Otherwise,
    /// per-parameter errors come first, followed by one entry per successful result. Results is
    /// enumerated without a null check, while Errors may be null or empty.
    /// </summary>
    private IReadOnlyList<ControlParametersResult> ConvertParameterControlResponseToControlParametersResults(
        IParameterControlResponse src,
        IReadOnlyList<ControlParametersResult> dest,
        ResolutionContext ctx)
    {
        if (src == null) return dest;


        if (src.Error != null)
            return
            [
                new ControlParametersResult()
                {
                    Progress = src.Progress,
                    Error = ctx.Mapper.Map<ExceptionBase>(src.Error)
                }
            ];

        if (src.ParameterControlResults == null)
            return
            [
                new ControlParametersResult { Progress = src.Progress }
            ];


        var results = new List<ControlParametersResult>();

        // Each parameter error is mapped to ControlParametersException and stored as
        // ExceptionBase, paired with the failing parameter's id, so callers can tell which input
        // failed.
        if (!src.ParameterControlResults.Errors.IsNullOrEmpty())
            foreach (var parameterException in src.ParameterControlResults.Errors)
                results.Add(new ControlParametersResult
                {
                    Error = (ExceptionBase)ctx.Mapper.Map<ControlParametersException>(parameterException),
                    InputOutputId = ctx.Mapper.Map<IParameterId>(parameterException.ParameterId),
                    Progress = src.Progress
                });

        foreach (var parameter in src.ParameterControlResults.Results)
        {

            // Success items go through the registered map for the item type, so their Progress
            // comes from that map, not from src.Progress as on the error entries.
            var controlResult = ctx.Mapper.Map<ControlParametersResult>(parameter);
            results.Add(controlResult);
        }

        return results;
    }

    /// <summary>
    /// Follows the same three-outcome flow as the non-Tea2Plus converter. The difference is that
    /// success items are built here and stamped with src.Progress, carrying only InputOutputId and
    /// CurrentValue.
    /// </summary>
    private IReadOnlyList<ControlParametersResult> ConvertTea2PlusParameterControlResponseToControlParameterResult(
        ITea2PlusParameterControlResponse src,
        IReadOnlyList<ControlParametersResult> dest,
        ResolutionContext ctx)
    {
        if (src == null) return dest;


        if (src.Error != null)
            return
            [
                new ControlParametersResult
                {
                    Progress = src.Progress,
                    Error = ctx.Mapper.Map<ExceptionBase>(src.Error)
                }
            ];

        if (src.ParameterControlResults == null)
            return
            [
                new ControlParametersResult { Progress = src.Progress }
            ];


        var results = new List<ControlParametersResult>();

        if (!src.ParameterControlResults.Errors.IsNullOrEmpty())
            foreach (var parameterException in src.ParameterControlResults.Errors)
                results.Add(new ControlParametersResult
                {
                    Error = (ExceptionBase)ctx.Mapper.Map<ControlParametersException>(parameterException),
                    InputOutputId = ctx.Mapper.Map<IParameterId>(parameterException.ParameterId),
                    Progress = src.Progress
                });

        foreach (var parameter in src.ParameterControlResults.Results)
            results.Add(new ControlParametersResult
            {
                InputOutputId = ctx.Mapper.Map<IParameterId>(parameter.InputOutputId),
                CurrentValue = ctx.Mapper.Map<IValue>(parameter.CurrentValue),
                Progress = src.Progress
            });

        return results;
    }

    #endregion Custom ParameterControlResponse to ControlParametersResult convertor

    #region Custom StringRecord to StringValue convertor

    /// <summary>
    /// Returns dest when the record, its Value or the inner Value is null.
    /// </summary>
    private StringValue ConvertStringRecordToStringValue(IStringRecord src, StringValue dest,
        ResolutionContext ctx)
    {
        if (src?.Value?.Value == null) return dest;

        // The encoding is picked from PrimitiveDataType, and any type not listed throws. The text
        // itself is taken as-is by casting the inner value to string; the encoding is only stored
        // next to it.
        var encoding = src.PrimitiveDataType switch
        {
            PrimitiveDataType.utf8 => Encoding.UTF8,
            PrimitiveDataType.utf16 => Encoding.Default,
            PrimitiveDataType.iso8859_1 => Encoding.GetEncoding("ISO-8859-1"),
            _ => throw new ArgumentOutOfRangeException(nameof(src.PrimitiveDataType),
                $"{src.PrimitiveDataType}")
        };

        return new StringValue { Encoding = encoding, Value = (string)src.Value.Value };
    }

    #endregion Custom StringRecord to StringValue convertor

    #region J1587 fault

    /// <summary>
    /// Builds the identifier from the mapped fault type, the raw Identifier and the Fmi.
    /// </summary>
    private J1587Fault ConvertToJ1587Fault(Fault src, J1587Fault dest, ResolutionContext ctx)
    {
        if (src == null) return dest;

        var faultType = ctx.Mapper.Map<J1587FaultType>(src.FaultType);
        var identifierValue = src.Identifier;
        var failureModeIdentifier = src.Fmi;


        // Status comes from Active: 1 gives (true, false), 0 gives (false, true), and any other
        // value gives (false, false). Extended data is produced by GetTea2ExtendedData and then
        // mapped.
        return new J1587Fault
        {
            Identifier = new J1587FaultIdentifier(faultType,
                identifierValue,
                failureModeIdentifier),
            FaultStatus = new J1587FaultStatus(src.Active == 1, src.Active == 0),
            NodeId = ctx.Mapper.Map<IMid>(src.NodeId),
            FaultExtendedData = ctx.Mapper.Map<FaultExtendedData>(GetTea2ExtendedData(src))
        };
    }

    #endregion J1587 fault

}
