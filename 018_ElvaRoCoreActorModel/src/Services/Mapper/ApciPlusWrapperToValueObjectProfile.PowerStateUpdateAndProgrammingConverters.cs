/*
 * Converters for an AutoMapper profile that turn wrapper responses into Core value objects:
 * chassis identification, the two generations of power-state responses, parameter-update responses
 * and software-download results. Each takes the source, the existing destination and the
 * resolution context, and returns the destination unchanged when the source is null. Nested errors
 * and parameter ids are converted through ctx.Mapper, so they depend on other maps in the same
 * mapper configuration from those wrapper types to ExceptionBase and IParameterId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;

using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

/// <summary>
/// AutoMapper profile for mapping ApciPlus wrapper responses to Core value objects
/// </summary>
internal partial class ApciPlusWrapperToValueObjectProfile : Profile
{
    private static Core.ValueObjects.NodeAggregate.ChassisIdentifier ConvertChassisIdentifier(IChassisIdentification? src, Core.ValueObjects.NodeAggregate.ChassisIdentifier dest, ResolutionContext ctx)
    {
        // A chassis id that is empty or only whitespace counts as absent, so the existing
        // destination is kept instead of being replaced with a blank identifier.
        if (src == null || string.IsNullOrWhiteSpace(src.ChassisId))
        {
            return dest;
        }

        return new Core.ValueObjects.NodeAggregate.ChassisIdentifier(src.ChassisId);
    }

    /// <summary>
    /// Holds the two Tea2 data-set module types, DS1 and DS2, as a fixed read-only list.
    /// </summary>
    static readonly IReadOnlyList<Tea2ModuleType> Tea2DataSetModuleTypeList =
        new List<Tea2ModuleType> { Tea2ModuleType.DS1, Tea2ModuleType.DS2 };

    private static ProductPowerStateResult ConvertTea2ProductPowerStateResult(ITea2VehiclePowerStateResponse? src, ProductPowerStateResult dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // A null ReadyToCommunicate gives a null power state rather than Off, so "unknown" stays
        // distinct from a reported false; true maps to On and false to Off.
        return new ProductPowerStateResult()
        {
            ProductPowerState = src.ReadyToCommunicate is not null
                ? (src.ReadyToCommunicate.Value ? ProductPowerState.On : ProductPowerState.Off)
                : null
        };
    }

    private static ProductPowerStateResult? ConvertTea2PlusProductPowerStateResult(ITea2PlusVehiclePowerStateResponse? src, ProductPowerStateResult? dest, ResolutionContext ctx)
    {
        var vehiclePowerState = src?.VehiclePowerState;

        if (src == null || vehiclePowerState == null)
        {
            return dest;
        }

        if (src.VehiclePowerState.HasValue)
        {
            return new ProductPowerStateResult()
            {
                ProductPowerState = Enum.TryParse(src.VehiclePowerState.Value.ToString(), out ProductPowerState result) ? result : null,
                Progress = src.Progress,
                Error = ctx.Mapper.Map<ExceptionBase>(src.Error)
            };
        }
        else
        {
            return dest;
        }
    }

    private IReadOnlyList<WriteParametersResult> ConvertTea2ParameterUpdateResponseToWriteParameterResult(ITea2ParameterUpdateResponse? src, IReadOnlyList<WriteParametersResult> dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // An error on the whole response ends the conversion with one entry carrying that error
        // and the progress, and no per-parameter entries. The cast throws InvalidCastException if
        // the error is not an ExceptionBase.
        if (src.Error != null)
        {
            return
            [
                new WriteParametersResult()
                {
                    Progress = src.Progress,
                    Error = (ExceptionBase)src.Error
                }
            ];
        }

        // When there are no per-parameter results, a single entry reports only progress.
        if (src.ParameterUpdateResults == null)
        {
            return
            [
                new WriteParametersResult()
                {
                    Progress = src.Progress
                }
            ];
        }

        // Entries are added in a fixed order: response-level parameter errors first, then for each
        // node its written parameters followed by its errors. Every entry carries the same
        // Progress. For example, one top-level error plus a node with two parameters and one error
        // gives four entries.
        List<WriteParametersResult> result = [];
        if (!src.ParameterUpdateResults.Errors.IsNullOrEmpty())
        {
            foreach (var error in src.ParameterUpdateResults.Errors)
            {
                result.Add(new WriteParametersResult()
                {
                    Error = error,
                    ParameterId = ctx.Mapper.Map<IParameterId>(error.ParameterId),
                    Progress = src.Progress
                });
            }
        }

        
        // UpdateNodes is iterated without a null check; only each node's Parameters and Errors
        // lists are checked for null or empty.
        foreach (var updateNode in src.ParameterUpdateResults.UpdateNodes)
        {
            if (!updateNode.Parameters.IsNullOrEmpty())
            {
                foreach (var parameter in updateNode.Parameters)
                {
                    result.Add(new WriteParametersResult()
                    {
                        ParameterId = ctx.Mapper.Map<IParameterId>(
                            parameter.Id),
                        Progress = src.Progress
                    });
                }
            }

            if (!updateNode.Errors.IsNullOrEmpty())
            {
                foreach (var error in updateNode.Errors)
                {
                    result.Add(new WriteParametersResult()
                    {
                        ParameterId = ctx.Mapper.Map<IParameterId>(
                            error.ParameterId),
                        Error = error,
                        Progress = src.Progress
                    });
                }
            }
        }

        return result;
    }

    private static Core.ValueObjects.NodeAggregate.ProgrammingResult? ConvertProgrammingResult(ITea2PlusSoftwareDownloadResult? src, Core.ValueObjects.NodeAggregate.ProgrammingResult? dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // Exceptions from the main download and from the bootloader are merged into two flat
        // lists, pre- and post-programming. The bootloader's exceptions are appended after the
        // main ones.
        var preProgrammingExceptions = MapExceptions(src?.PreProgrammingResult?.Exceptions, ctx);
        var postProgrammingExceptions = MapExceptions(src?.PostProgrammingResult?.Exceptions, ctx);

        var bootloaderResults = src?.BootloaderResults;
        if (bootloaderResults != null)
        {
            preProgrammingExceptions.AddRange(MapExceptions(bootloaderResults?.PreProgrammingResult?.Exceptions, ctx));
            postProgrammingExceptions.AddRange(MapExceptions(bootloaderResults?.PostProgrammingResult?.Exceptions, ctx));
        }

        return new Core.ValueObjects.NodeAggregate.ProgrammingResult()
        {
            PreProgrammingResult = preProgrammingExceptions,
            PostProgrammingResult = postProgrammingExceptions
        };
    }

    private static List<ExceptionBase> MapExceptions(IEnumerable<object>? exceptions, ResolutionContext ctx)
    {
        // A null exception sequence becomes an empty list rather than null, so callers can call
        // AddRange on the result and the resulting ProgrammingResult lists are never null.
        var result = exceptions?.Select(e => ctx.Mapper.Map<ExceptionBase>(e)).ToList();
        if (result == null)
        {
            return [];
        }

        return result;
    }
}
