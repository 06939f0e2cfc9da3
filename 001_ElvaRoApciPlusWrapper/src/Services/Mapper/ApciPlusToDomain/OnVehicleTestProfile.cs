/*
 * Converts Torronix and Bendix on-vehicle test objects (progress events, completion arguments,
 * request and run results, test definitions, captions, relations) into the wrapper's domain
 * response and entity types through AutoMapper. Progress sources map directly, taking Progress
 * from ProgressPercentage and leaving result and error members unmapped. Completion and result
 * sources go through private converter methods that build fresh responses with Progress 100. Those
 * converters call back into ctx.Mapper, so they depend on other maps registered here, such as the
 * run-result list map and the definition map.
 */
using System.ComponentModel;
using AutoMapper;
using ElvaRo.ApciPlus.Domain.Vendors.Bendix.Results;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRun;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using AsyncStartResult = ElvaRo.ApciPlusWrapper.Domain.AsyncStartResult;
using IOnVehicleTestRunResult = ElvaRo.ApciPlusWrapper.Domain.IOnVehicleTestRunResult;
using OnVehicleTest = ElvaRo.ApciPlusWrapper.Domain.OnVehicleTest;
using Relation = ElvaRo.ApciPlusWrapper.Domain.Relation;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

public partial class OnVehicleTestProfile : Profile
{
    /// <summary>
    /// Registers every map of the profile; the private converters below are only reached through
    /// the ConvertUsing registrations made here.
    /// </summary>
    public OnVehicleTestProfile()
    {
        // A Tea2 progress event becomes a response whose Progress copies ProgressPercentage (40
        // stays 40) and whose Cancelled is false. Error, ResponseCode and Value are ignored, so a
        // progress response carries no payload and those members are excluded from configuration
        // validation.
        CreateMap<ProgressChangedEventArgs, ITea2OnVehicleTestResponse, Tea2OnVehicleTestResponse>().ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
                                                                                                     .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                                                                                                     .ForMember(dest => dest.Error, opt => opt.Ignore())
                                                                                                     .ForMember(dest => dest.ResponseCode, opt => opt.Ignore())
                                                                                                     .ForMember(dest => dest.Value, opt => opt.Ignore());
        
        // The Tea2 completion event skips member mapping and is built entirely by
        // ConvertTea2OnVehicleTestResponse.
        CreateMap<Tea2OnVehicleTestCompletedEventArgs, ITea2OnVehicleTestResponse, Tea2OnVehicleTestResponse>().ConvertUsing(ConvertTea2OnVehicleTestResponse);
        
        
        // Tea2Plus request progress carries only Progress and Cancelled; the request results and
        // error stay unset until a completion map fills them.
        CreateMap<TestRequestProgress, ITea2PlusOnVehicleTestResponse, Tea2PlusOnVehicleTestResponse>().ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
                                                                                                       .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                                                                                                       .ForMember(dest => dest.OnVehicleTestRequestResults, opt => opt.Ignore())
                                                                                                       .ForMember(dest => dest.Error, opt => opt.Ignore());

        // Test-run progress can arrive as a plain ProgressChangedEventArgs or as a TestRunProgress
        // (next map); both produce the same response shape.
        CreateMap<ProgressChangedEventArgs, ITea2PlusOnVehicleTestRunResponse, Tea2PlusOnVehicleTestRunResponse>().ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
                                                                                                                   .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                                                                                                                   .ForMember(dest => dest.OnVehicleTestRunResult, opt => opt.Ignore())
                                                                                                                   .ForMember(dest => dest.Error, opt => opt.Ignore());

        CreateMap<TestRunProgress, ITea2PlusOnVehicleTestRunResponse, Tea2PlusOnVehicleTestRunResponse>().ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
                                                                                                          .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                                                                                                          .ForMember(dest => dest.OnVehicleTestRunResult, opt => opt.Ignore())
                                                                                                          .ForMember(dest => dest.Error, opt => opt.Ignore());

        // Mapping request results to a response keeps every element, while the map on the next
        // line keeps only the first.
        CreateMap<IOnVehicleTestRequestResults, ITea2PlusOnVehicleTestResponse, Tea2PlusOnVehicleTestResponse>().ConvertUsing(ConvertOnVehicleTestRequestResultsToResponse);
        CreateMap<IOnVehicleTestRequestResults, IOnVehicleTest, OnVehicleTest>().ConvertUsing(ConvertOnVehicleTestRequestResults);
        
        CreateMap<IOnVehicleTestRunResults, ITea2PlusOnVehicleTestRunResponse, Tea2PlusOnVehicleTestRunResponse>().ConvertUsing(ConvertOnVehicleTestRunResultsToResponse);
        // Bendix completion arguments are converted by ConvertBendixOnVehicleTestRunResponse,
        // which carries over cancellation and error.
        CreateMap<BendixTestRunAsyncCompletedArgs, ITea2PlusOnVehicleTestRunResponse, Tea2PlusOnVehicleTestRunResponse>()
           .ConvertUsing(ConvertBendixOnVehicleTestRunResponse);
        // Shared list map used by the Bendix converter, the run-results response converter and any
        // caller needing a plain list of domain run results.
        CreateMap<IOnVehicleTestRunResults, IReadOnlyList<IOnVehicleTestRunResult>>().ConvertUsing(ConvertOnVehicleTestRunResult);
        // The Torronix result interface is fully qualified because the domain interface of the same
        // name is aliased in the usings.
        CreateMap<Torronix.ApciPlus.Architecture.Results.IOnVehicleTestRunResult, IOnVehicleTestRunResult, OnVehicleTestRunResult>().ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
                                                                                          .ForMember(dest => dest.TestExecutionStatus, opt => opt.MapFrom(src => src.TestExecutionStatus))
                                                                                          .ForMember(dest => dest.Output, opt => opt.MapFrom(src => src.Output))
                                                                                          .ForMember(dest => dest.AsyncStartResult, opt => opt.MapFrom(src => src.AsyncStartResult));
        // TestRuns is copied from the entity; AutoMapper converts each run through the ITestRun
        // map registered below.
        CreateMap<Torronix.ApciPlus.Architecture.Entities.IOnVehicleTest, IOnVehicleTest>().ForMember(dest => dest.TestRuns, opt => opt.MapFrom(src => src.TestRuns));
        // A Tea2Plus test is wrapped rather than member-mapped; its definition comes from the
        // OnVehicleTestDefinition map registered below.
        CreateMap<Tea2PlusOnVehicleTest, IOnVehicleTest>().ConvertUsing(ConvertTea2PlusOnvehicleTest);
        CreateMap<Torronix.ApciPlus.Architecture.Entities.AsyncStartResult, IAsyncStartResult, ElvaRo.ApciPlusWrapper.Domain.AsyncStartResult>()
           .ForMember(dest => dest.Status, opt => opt.MapFrom(src => src.Status))
           .ForMember(dest => dest.Output, opt => opt.MapFrom(src => src.Output));
        // The definition is produced by its own constructor, which receives the mapper and the
        // source test instead of having members assigned by AutoMapper.
        CreateMap<Tea2PlusOnVehicleTest, IOnVehicleTestDefinition, OnVehicleTestDefinition>().ConvertUsing((src, dest, ctx) => new OnVehicleTestDefinition(ctx.Mapper, src));
        CreateMap<Tea2PlusOnVehicleTestId, IOnVehicleTestId, OnVehicleTestId>();
        CreateMap<Torronix.ApciPlus.Architecture.Entities.IOnVehicleTestId, IOnVehicleTestId, OnVehicleTestId>();
        CreateMap<Torronix.ApciPlus.Architecture.Entities.IOnVehicleTestDefinition, IOnVehicleTestDefinition>().ForMember(dest => dest.EcuSpecificExecutionStatusCaption,
                                                                                                                       opt => opt.MapFrom(src => src.EcuSpecificExecutionStatusCaption));
        CreateMap<Torronix.ApciPlus.Architecture.Entities.ITestRun, Domain.ITestRun>();
        CreateMap<Torronix.ApciPlus.Architecture.Entities.Relation, IRelation, Relation>();
        CreateMap<Torronix.ApciPlus.Architecture.ValueRecord.IParameterDidInfo, Domain.IParameterDidInfo, ParameterDidInfo>();
        CreateMap<Torronix.ApciPlus.Architecture.ValueRecord.IRelationsResult, Domain.IRelationsResult, RelationsResult>().ForMember(dest => dest.RequestedParameterCodes,
                                                                                   opt => opt.MapFrom(src => src.RequestedParameterCodes))
                                                                        .ForMember(dest => dest.RelatedParameterCodes, opt => opt.MapFrom(src => src.RelatedParameterCodes))
                                                                        .ForMember(dest => dest.Relations, opt => opt.MapFrom(src => src.Relations));
        CreateMap<Torronix.ApciPlus.Architecture.ITestCaption, Domain.ITestCaption, TestCaption>().ForMember(dest => dest.Caption, opt => opt.MapFrom(src => src.Caption))
                                                                   .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.Description))
                                                                   .ForMember(dest => dest.EcuSpecificExecutionStatusCaptions, 
                                                                              opt => opt.MapFrom(src => src.EcuSpecificExecutionStatusCaptions));
        // AsyncOutputDataDefinition is ignored, so mapped definitions leave it at its default;
        // every other listed member is copied by name.
        CreateMap<Torronix.ApciPlus.Architecture.ITestDefinition, Domain.ITestDefinition, TestDefinition>().ForMember(dest => dest.AsyncOutputDataDefinition, opt => opt.Ignore())
                                                                     .ForMember(dest => dest.Caption, opt => opt.MapFrom(src => src.Caption))
                                                                     .ForMember(dest => dest.Definition, opt => opt.MapFrom(src => src.Definition))
                                                                     .ForMember(dest => dest.ExecutionType, opt => opt.MapFrom(src => src.ExecutionType))
                                                                     .ForMember(dest => dest.InputDataDefinition, opt => opt.MapFrom(src => src.InputDataDefinition))
                                                                     .ForMember(dest => dest.OutputDataDefinition, opt => opt.MapFrom(src => src.OutputDataDefinition))
                                                                     .ForMember(dest => dest.EcuSpecificExecutionStatusValues, opt => opt.MapFrom(src => src.EcuSpecificExecutionStatusValues))
                                                                     .ForMember(dest => dest.DataDefinitionTexts, opt => opt.MapFrom(src => src.DataDefinitionTexts));
        CreateMap<Torronix.ApciPlus.Architecture.ITestBinding, Domain.ITestBinding, TestBinding>();
        // Buffer is excluded from mapping, so it is not filled from TestInfo.
        CreateMap<Torronix.ApciPlus.ApciWrapper.ApciDb.TestInfo, ITestInfo>().ForMember(dest => dest.Buffer, opt => opt.Ignore());
    }

    /// <summary>
    /// The incoming dest is discarded and a new response is built. Progress is 100 even for a
    /// cancelled run, because the completion event marks the end of the operation either way.
    /// </summary>
    private Tea2PlusOnVehicleTestRunResponse ConvertBendixOnVehicleTestRunResponse(BendixTestRunAsyncCompletedArgs src, Tea2PlusOnVehicleTestRunResponse dest, ResolutionContext ctx)
    {
        dest = new Tea2PlusOnVehicleTestRunResponse
        {
            Progress = 100,
            Cancelled = src.Cancelled,
            Error = ctx.Mapper.Map<ApciPlusWrapperException>(src.Error)
        };

        // Run results are mapped only when not cancelled, so a cancelled response leaves
        // OnVehicleTestRunResult unset while still reporting the error.
        if (src.Cancelled == false)
        {
            dest.OnVehicleTestRunResult = ctx.Mapper.Map<IReadOnlyList<IOnVehicleTestRunResult>>(src.OnVehicleTestRunResult);
        }

        return dest;
    }

    private IReadOnlyList<IOnVehicleTestRunResult> ConvertOnVehicleTestRunResult(IOnVehicleTestRunResults src, IReadOnlyList<IOnVehicleTestRunResult> dest, ResolutionContext ctx)
    {
        // Each element goes through the Torronix-to-domain run-result map, and ToList materialises
        // the sequence once; an empty source gives an empty list.
        return src.Select(s => ctx.Mapper.Map<IOnVehicleTestRunResult>(s)).ToList();
    }

    /// <summary>
    /// The source is passed whole to the definition map, so the returned test's Test holds an
    /// OnVehicleTestDefinition built from it.
    /// </summary>
    private IOnVehicleTest ConvertTea2PlusOnvehicleTest(Tea2PlusOnVehicleTest src, IOnVehicleTest dest, ResolutionContext ctx)
    {
        return new ElvaRo.ApciPlusWrapper.Domain.OnVehicleTest
        {
            Test = ctx.Mapper.Map<IOnVehicleTestDefinition>(src)
        };
    }

    private OnVehicleTest ConvertOnVehicleTestRequestResults(IOnVehicleTestRequestResults src, OnVehicleTest dest, ResolutionContext ctx)
    {
        // Only the first element is used: with three results the last two are dropped, and with
        // none the mapper receives the default value.
        var result = ctx.Mapper.Map<IOnVehicleTestDefinition>(src.FirstOrDefault());
        return new OnVehicleTest
        {
            Test = result
        };
    }
    
    /// <summary>
    /// Builds the completed Tea2Plus request response by mapping each result to a domain test.
    /// </summary>
    private Tea2PlusOnVehicleTestResponse ConvertOnVehicleTestRequestResultsToResponse(IOnVehicleTestRequestResults src, Tea2PlusOnVehicleTestResponse dest, ResolutionContext ctx)
    {
        // A null source returns the destination AutoMapper handed in, unchanged, instead of a
        // completed response.
        if (src == null)
        {
            return dest;
        }
        // Elements are mapped one by one in source order; an empty source still produces a
        // response with Progress 100 and an empty list.
        var convertedResults = new List<IOnVehicleTest>();
        foreach (var result in src)
        {
            convertedResults.Add(ctx.Mapper.Map<IOnVehicleTest>(result));
        }

        return new Tea2PlusOnVehicleTestResponse
        {
            Progress = 100,
            Cancelled = false,
            OnVehicleTestRequestResults = convertedResults
        };
    }
    
    /// <summary>
    /// Wraps run results in a completed response, delegating the list conversion to the run-result
    /// list map.
    /// </summary>
    private Tea2PlusOnVehicleTestRunResponse ConvertOnVehicleTestRunResultsToResponse(IOnVehicleTestRunResults src, Tea2PlusOnVehicleTestRunResponse dest, ResolutionContext ctx)
    {
        // As with the request converter, a null source returns the incoming destination unchanged.
        if (src == null)
        {
            return dest;
        }
       
        return new Tea2PlusOnVehicleTestRunResponse
        {
            Progress = 100,
            Cancelled = false,
            OnVehicleTestRunResult = ctx.Mapper.Map<IReadOnlyList<IOnVehicleTestRunResult>>(src)
        };
    }

    /// <summary>
    /// Builds the Tea2 completion response, turning the raw byte payload into a BlobRecord and
    /// translating any error.
    /// </summary>
    private Tea2OnVehicleTestResponse ConvertTea2OnVehicleTestResponse(Tea2OnVehicleTestCompletedEventArgs src, Tea2OnVehicleTestResponse dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }
        // Starts with an empty record so Value is never null in the returned response, even when
        // the event carries no data.
        var blob = new BlobRecord();
        if (src.Data != null)
        {
            // DataSize mirrors the array length, so a 512-byte payload gives DataSize 512.
            blob = new BlobRecord
            {
                Bytes = src.Data,
                DataSize = src.Data?.Length ?? 0
            };
        }

        // The error is mapped only when the event reports one; otherwise Error stays null.
        ApciPlusWrapperException? error = null;
        if (src.Error != null)
        {
            error = ctx.Mapper.Map<ApciPlusWrapperException>(src.Error);
        }

        // Cancelled is set to false here whatever the event reported, and ResponseCode is copied
        // straight from the event.
        return new Tea2OnVehicleTestResponse
        {
            Value = blob,
            Cancelled = false,
            Error = error,
            Progress = 100,
            ResponseCode = src.ResponseCode
        };
    }
}
