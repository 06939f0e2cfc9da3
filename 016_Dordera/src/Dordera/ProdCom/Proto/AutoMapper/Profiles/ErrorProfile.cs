/*
 * Turns exceptions into error objects for both the domain model and the protobuf messages, all
 * registered as AutoMapper maps in one profile. Each Exception-to-response map fills only the
 * Error member from the exception and ignores the others, so the result is a response that carries
 * nothing but the failure. The protobuf error is built by ConvertProdComError, which reads the
 * code through GetErrorCode and sends the exception's Data through the IDictionary-to-MapField map
 * that ConvertMapField handles. GetErrorCode is shared with the model map, so both error forms get
 * the same code for the same exception.
 */
using AutoMapper;
using Dordera.ProdCom.Types.Model.Error;
using Google.Protobuf.Collections;
using System.Collections;
using System.Collections.ObjectModel;
using ModelProdComError = Dordera.ProdCom.Types.Model.Error.ProdComError;

namespace Dordera.ProdCom.Proto.AutoMapper.Profiles;

/// <summary>
/// Holds no state: every map is registered in the constructor, and the helpers below are static.
/// </summary>
public class ErrorProfile : Profile
{
    /// <summary>
    /// Code given to any exception whose Data has no "ErrorCode" entry, returned by GetErrorCode
    /// for both the model and the protobuf error.
    /// </summary>
    private const int DefaultErrorCode = 999999;
    public ErrorProfile()
    {
        // generic exception conversion
        CreateMap<Exception, IProdComError>().ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<ModelProdComError>(src));

        // The model error takes the code from any "ErrorCode" in Data, as the protobuf conversion
        // does, and gets the default code otherwise.
        CreateMap<Exception, ModelProdComError>()
            .ForMember(dest => dest.Code, opt => opt.MapFrom((src, _) => GetErrorCode(src)));

        // Turns an untyped dictionary such as Exception.Data into string pairs through
        // ConvertDictionary; null or empty input maps to null rather than to an empty dictionary.
        CreateMap<IDictionary, IReadOnlyDictionary<string, string>>()
            .ConvertUsing(ConvertDictionary);

        // Used by ConvertProdComError for the protobuf Data; as with the map above, null or empty
        // input gives null.
        CreateMap<IDictionary, MapField<string, string>>()
            .ConvertUsing(ConvertMapField);
        
        // Every Error member below that maps from src resolves through this converter, so the code
        // and message rules are kept in one place.
        CreateMap<Exception, ProdComError>().ConvertUsing(ConvertProdComError);

        //mappings for protobuf types
        CreateMap<Exception, ListNodesResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.Node, opt => opt.Ignore());

        // Same pattern as ListNodesResponse: Error comes from the exception, and Progress and the
        // readout are ignored so they keep their defaults instead of being matched against
        // exception members.
        CreateMap<Exception, ReadVehiclePowerStateResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.VehiclePowerStateReadout, opt => opt.Ignore());

        CreateMap<Exception, ListParametersResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.ParameterReadout, opt => opt.Ignore());

        CreateMap<Exception, ListFaultsResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.FaultsReadout, opt => opt.Ignore());

        CreateMap<Exception, ClearFaultsResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore());

        CreateMap<Exception, ExecuteRoutineResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.Result, opt => opt.Ignore());

        CreateMap<Exception, IdentifyProductResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.IdentifyProductReadout, opt => opt.Ignore());

        CreateMap<Exception, WriteParametersResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.WriteParameterError, opt => opt.Ignore());

        // ParameterIdentifier is ignored, so the mapped error does not say which parameter failed
        // until whoever maps it sets that value.
        CreateMap<Exception, WriteParameterError>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.ParameterIdentifier, opt => opt.Ignore());

        CreateMap<Exception, GetDeviceListExResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.AdapterList, opt => opt.Ignore());

        CreateMap<Exception, GetDeviceResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Response, opt => opt.Ignore());

        CreateMap<Exception, ListLampsResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.Lamps, opt => opt.Ignore());

        CreateMap<Exception, MonitorConnectionResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.MonitorConnectionReadout, opt => opt.Ignore())
            .ForMember(dest => dest.Progress, opt => opt.Ignore());

        // Maps the interface error to the protobuf message with Data named explicitly; the
        // ProgrammingResult list map below uses this for each element.
        CreateMap<IProdComError, ProdComError>().ForMember(dest => dest.Data, opt => opt.MapFrom(src => src.Data));
        // Opposite direction, from the protobuf message back to the interface error, again mapping
        // Data explicitly.
        this.CreateMap<ProdComError, IProdComError, ModelProdComError>().ForMember(dest => dest.Data, opt => opt.MapFrom(src => src.Data));

        CreateMap<Exception, ProgressResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore());

        // A failed write carries neither the pre- nor the post-programming result, nor the
        // Iso14229 or J1587 members; all five are ignored, so only Error is set.
        CreateMap<Exception, WriteNodeResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.PreProgrammingResult, opt => opt.Ignore())
            .ForMember(dest => dest.PostProgrammingResult, opt => opt.Ignore())
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.Iso14229, opt => opt.Ignore())
            .ForMember(dest => dest.J1587, opt => opt.Ignore());
        
        CreateMap<Exception, GetRemovableDisksResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.DiskInformations, opt => opt.Ignore());
        
        CreateMap<Exception, ControlParametersResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.ControlParameterReadout, opt => opt.Ignore());

        CreateMap<Exception, GetProcessStatusResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.ProcessStatus, opt => opt.Ignore());
        
        CreateMap<Exception, StartProcessResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.ProcessStarted, opt => opt.Ignore());
        
        CreateMap<Exception, GetProcessPathResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.ProcessPath, opt => opt.Ignore());
        
        // Each IProdComError in the list goes through the interface-to-protobuf map above into
        // ErrorList.
        CreateMap<IReadOnlyList<IProdComError>, ProgrammingResult>()
            .ForMember(dest => dest.ErrorList, opt =>
            {
                opt.MapFrom(src => src);
            });

        // Unlike the response maps, this progress message also sets State to Failed, so a reader
        // of State alone sees the failure; the step and progress values stay at their defaults.
        CreateMap<Exception, PrepareOfflineProgress>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Id, opt => opt.Ignore())
            .ForMember(dest => dest.ChassisIdentifier, opt => opt.Ignore())
            .ForMember(dest => dest.CurrentStepNumber, opt => opt.Ignore())
            .ForMember(dest => dest.TotalStepsNumber, opt => opt.Ignore())
            .ForMember(dest => dest.CurrentStepName, opt => opt.Ignore())
            .ForMember(dest => dest.CurrentProgress, opt => opt.Ignore())
            .ForMember(dest => dest.OverallProgress, opt => opt.Ignore())
            .ForMember(dest => dest.DisplayTexts, opt => opt.Ignore())
            .ForMember(dest => dest.State, opt => opt.MapFrom(_ => PackageState.Failed));

        CreateMap<Exception, GetStoredPackagesResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Packages, opt => opt.Ignore());
        
        CreateMap<Exception, SovdListAvailableUpdatePackagesResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.UpdatePackageInfo, opt => opt.Ignore());

        CreateMap<Exception, SovdExecuteVehiclePackageResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.ExecuteStatus, opt => opt.Ignore());
        
        CreateMap<Exception, SovdGenerateVehicleReportResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.VehicleReport, opt => opt.Ignore());
        
        CreateMap<Exception, SovdGetCertificateStatusResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.CertificateStatus, opt => opt.Ignore());
        
        // Only Error is mapped here and for the factory response below.
        CreateMap<Exception, SovdSetTimeResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src));
        
        CreateMap<Exception, SovdSetWellKnownFactoryResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src));
        
        CreateMap<Exception, SovdPushFilesResponse>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.FilePushStatus, opt => opt.Ignore());
    }

    /// <summary>
    /// Builds the protobuf error by hand: the code comes from GetErrorCode, and the message is
    /// copied as it is. Data is first converted through the MapField map and then added entry by
    /// entry. For example, Message "timeout" with Data {"ErrorCode": 17, "Port": 3} gives Code 17,
    /// Message "timeout" and Data {"ErrorCode": "17", "Port": "3"}, because the ErrorCode entry is
    /// not removed.
    /// </summary>
    private static ProdComError ConvertProdComError(Exception src, ProdComError dest, ResolutionContext ctx = null)
    {
        // A null exception yields a null error.
        if (src == null) { return null; }

        ProdComError mappedProdComError = new ProdComError() { Code = GetErrorCode(src), Message = src.Message };
        // The Count check is needed because ConvertMapField returns null for an empty dictionary,
        // and iterating that result would throw.
        if (src.Data != null
            && src.Data.Count > 0)
        {
            var mappedData = ctx.Mapper.Map<MapField<string, string>>(src.Data);
            foreach (var item in mappedData)
            {
                // Copied into the new message's own Data map instead of replacing that map.
                mappedProdComError.Data.Add(item.Key, item.Value);
            }
        }

        return mappedProdComError;
    }

    /// <summary>
    /// Reads the "ErrorCode" entry through ToString and Int32.Parse, so both 42 and "42" give 42,
    /// and a missing entry gives 999999. A value that is not a decimal integer within Int32 range
    /// makes Int32.Parse throw, and the whole mapping fails with it.
    /// </summary>
    private static int GetErrorCode(Exception src)
    {
        return src.Data != null && src.Data.Contains("ErrorCode")
            ? Int32.Parse(src.Data["ErrorCode"].ToString())
            : DefaultErrorCode;
    }

    /// <summary>
    /// Turns each key and value into its string form with ToString, so {1: true} becomes {"1":
    /// "True"}. If two keys give the same string, the second Add throws.
    /// </summary>
    private static MapField<string, string> ConvertMapField(IDictionary src, MapField<string, string> dest, ResolutionContext ctx = null)
    {
        if (src == null) { return null; }
        // Empty input gives null, not an empty MapField, which is why ConvertProdComError checks
        // Count first.
        if (src.Count == 0) { return null; }

        var mapField = new MapField<string, string>();
        foreach (object key in src.Keys)
        {
            mapField.Add(key.ToString(), src[key].ToString());
        }
        return mapField;
    }

    /// <summary>
    /// Returns a read-only view of string pairs. A Dictionary&lt;string, string&gt; is wrapped
    /// without a copy, so later changes to it show through; any other dictionary is copied, with
    /// its keys and values turned into strings.
    /// </summary>
    private static IReadOnlyDictionary<string, string> ConvertDictionary(IDictionary src, IReadOnlyDictionary<string, string> dest, ResolutionContext ctx = null)
    {
        if (src == null) { return null; };
        // As in ConvertMapField, an empty dictionary yields null.
        if (src.Count == 0) { return null; }
        if (src is Dictionary<string, string> srcDict)
        {
            return new ReadOnlyDictionary<string, string>(srcDict);
        }

        var copy = new Dictionary<string, string>();
        foreach (object key in src.Keys)
        {
            // Dictionary.Add throws ArgumentException if two source keys give the same string.
            copy.Add(key.ToString(), src[key].ToString());
        }

        return new ReadOnlyDictionary<string, string>(copy);
    }
}
