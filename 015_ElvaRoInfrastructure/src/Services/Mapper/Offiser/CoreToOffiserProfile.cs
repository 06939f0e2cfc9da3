/*
 * Translates core value-object inputs into the Offiser request and report types through
 * AutoMapper. A list of prepare-offline inputs becomes a PrepareOfflineRequest holding one
 * PreparationInfo per input. Each PreparationInfo gets its script requests from a custom converter
 * that keeps only VSWD packages and stamps each request with the input's repair order number and
 * product. Node ids are sent by runtime type to ISO 14229 or J1587 identifiers, and VSWD actions
 * map one to one onto Offiser actions. Language and several other destination members are left
 * unmapped.
 */
using AutoMapper;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Core.ValueObjects.VswdAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;
using NodeName = ElvaRo.Infrastructure.Domain.Offiser.NodeName;
using Variant = ElvaRo.Infrastructure.Domain.Offiser.Variant;
using ProductIdentifier = ElvaRo.Infrastructure.Domain.Offiser.ProductIdentifier;
using System.Collections.Generic;
using System.Linq;

namespace ElvaRo.Infrastructure.Services.Mapper.Offiser;

internal class CoreToOffiserProfile : Profile
{
	public CoreToOffiserProfile()
	{
		CreateMap<IReadOnlyList<IPrepareOfflineInput>, PrepareOfflineRequest>()
			.ForMember(dest => dest.PreparationInfos, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.Language, opt => opt.Ignore());

		// Same configuration keyed on the concrete list type, for callers that hold
		// IReadOnlyList<PrepareOfflineInput>.
		CreateMap<IReadOnlyList<PrepareOfflineInput>, PrepareOfflineRequest>()
			.ForMember(dest => dest.PreparationInfos, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.Language, opt => opt.Ignore());

		CreateMap<IPrepareOfflineInput, PreparationInfo>()
			.ForMember(dest => dest.ChassisId, opt => opt.MapFrom(src => src.ChassisIdentifier))
			.ForMember(dest => dest.GetProgrammingScriptRequests, opt => opt.MapFrom(src => src));

		CreateMap<IPrepareOfflineInput, IReadOnlyList<GetProgrammingScriptRequest>>()
			.ConvertUsing(ConvertPrepareOfflineInputToGetProgrammingScriptRequest);

		// Product and RepairOrderNumber are ignored here because the converter at the end of the
		// profile assigns them after mapping.
		CreateMap<IVswdPackageInput, GetProgrammingScriptRequest>()
			.ForMember(dest => dest.Product, opt => opt.Ignore())
			.ForMember(dest => dest.RepairOrderNumber, opt => opt.Ignore())
			.ForMember(dest => dest.Adapter, opt => opt.Ignore())
			.ForMember(dest => dest.IsDoipSupported, opt => opt.Ignore())
			.ForMember(dest => dest.UserOperationNumber, opt => opt.Ignore())
			.ForMember(dest => dest.Language, opt => opt.Ignore())
			.ForMember(dest => dest.OperationId, opt => opt.MapFrom(src => src.Id))
			.ForMember(dest => dest.RequestedNodeIdentifiers, opt => opt.MapFrom(src => src.RequestedNodeIds))
			.ForMember(dest => dest.RemovedNodes, opt => opt.MapFrom(src => src.NodesToRemove))
			.ForMember(dest => dest.NodesToBeReplaced, opt => opt.MapFrom(src => src.NodesToReplace))
			.ForMember(dest => dest.Operation, opt => opt.MapFrom(src => src.Operation));

		// Resolved by ConvertNodeId, which picks the concrete identifier from the runtime type of
		// the source.
		CreateMap<INodeId, INodeIdentifier>()
			.ConvertUsing(ConvertNodeId);

		// NodeName is built from the same source through the plain INodeName-to-NodeName map.
		// SourceAddress stays unset.
		CreateMap<INodeName, Iso14229NodeIdentifier>()
			.ForMember(dest => dest.NodeName, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.SourceAddress, opt => opt.Ignore());

		CreateMap<INodeName, NodeName>();

		CreateMap<IMid, J1587NodeIdentifier>()
			.ForMember(dest => dest.Mid, opt => opt.MapFrom(src => src.Value));

		// Unwraps the replacement entry and maps its inner identifier, so nodes to replace go
		// through the same node-id conversion.
		CreateMap<IReplaceNodeInformation, INodeIdentifier>()
			.ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<INodeIdentifier>(src.NodeIdentifier));

		CreateMap<IVswdOperation, Operation>()
			.ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Type));

		CreateMap<VswdAction, Domain.Offiser.Action>()
			.ConvertUsing(ConvertVswdAction);

		CreateMap<IVariant, Variant>();

		CreateMap<IChassisIdentifier, ChassisId>();

		// ProductIdentifier is built through the map below, which wraps the chassis through the
		// ChassisId map. NodeList and Vin stay unset.
		CreateMap<IChassisIdentifier, Product>()
			.ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.NodeList, opt => opt.Ignore());

		CreateMap<IChassisIdentifier, ProductIdentifier>()
			.ForMember(dest => dest.ChassisIdentifier, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.Vin, opt => opt.Ignore());

		CreateMap<IOperationReportInput, ReportUsageInput>()
			.ForMember(dest => dest.HttpMethod, opt => opt.MapFrom(src => src.HttpMethod))
			.ForMember(dest => dest.Body, opt => opt.MapFrom(src => src.Body));

		// Each element becomes a ReportUsageInput through the map above. OffiserPackageId and
		// ChassisIdentifier are left for the caller to fill.
		CreateMap<IReadOnlyList<IOperationReportInput>, ReportUsageRequest>()
			.ForMember(dest => dest.Reports, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.OffiserPackageId, opt => opt.Ignore())
			.ForMember(dest => dest.ChassisIdentifier, opt => opt.Ignore());

		CreateMap<Core.ValueObjects.PackageAggregate.ReportBody, Domain.Offiser.ReportBody>()
			.ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Type))
			.ForMember(dest => dest.Content, opt => opt.MapFrom(src => src.Content));
	}

	/// <summary>
	/// A null source returns the existing destination unchanged. INodeName is tested before IMid,
	/// so an object implementing both becomes an Iso14229NodeIdentifier. Any other type throws.
	/// </summary>
	private INodeIdentifier ConvertNodeId(INodeId src, INodeIdentifier dest, ResolutionContext ctx)
	{
		return src switch
		{
			null => dest,
			INodeName nodeName => ctx.Mapper.Map<Iso14229NodeIdentifier>(nodeName),
			IMid mid => ctx.Mapper.Map<J1587NodeIdentifier>(mid),
			_ => throw new System.ArgumentOutOfRangeException(nameof(src), $"{src.GetType().FullName} can NOT be converted.")
		};
	}

	/// <summary>
	/// Each listed VSWD action maps to its same-named Offiser action. A value missing from the
	/// list, such as a new enum member, throws instead of mapping silently.
	/// </summary>
	private Domain.Offiser.Action ConvertVswdAction(VswdAction src, Domain.Offiser.Action dest)
	{
		return src switch
		{
			VswdAction.Campaign => Domain.Offiser.Action.Campaign,
			VswdAction.ChangeLanguage => Domain.Offiser.Action.ChangeLanguage,
			VswdAction.ForceVda => Domain.Offiser.Action.ForceVDA,
			VswdAction.Kit => Domain.Offiser.Action.Kit,
			VswdAction.PrvUpdate => Domain.Offiser.Action.PRVUpdate,
			VswdAction.Refresh => Domain.Offiser.Action.Refresh,
			VswdAction.Replace => Domain.Offiser.Action.Replace,
			VswdAction.ResolveNode => Domain.Offiser.Action.ResolveNode,
			VswdAction.ResolveProduct => Domain.Offiser.Action.ResolveProduct,
			VswdAction.ServiceKit => Domain.Offiser.Action.ServiceKit,
			VswdAction.SingleUpdate => Domain.Offiser.Action.SingleUpdate,
			VswdAction.Update => Domain.Offiser.Action.Update,
			VswdAction.UpdateToServicePack => Domain.Offiser.Action.UpdateToServicePack,
			VswdAction.Warehouse => Domain.Offiser.Action.Warehouse,
			_ => throw new System.ArgumentOutOfRangeException(nameof(src), $"{src.GetType().FullName} can NOT be converted.")
		};
	}

	private IReadOnlyList<GetProgrammingScriptRequest> ConvertPrepareOfflineInputToGetProgrammingScriptRequest(IPrepareOfflineInput src, IReadOnlyList<GetProgrammingScriptRequest> dest, ResolutionContext ctx)
	{
		// With no packages, or none of type IVswdPackageInput, the destination is returned as
		// given, which may be null.
		if (src?.Packages == null || src.Packages.OfType<IVswdPackageInput>().IsNullOrEmpty())
		{
			return dest;
		}

		// Packages of other types are dropped. For packages [VSWD A, other B, VSWD C], two
		// requests result.
		var packages = src.Packages.OfType<IVswdPackageInput>();
		var result = ctx.Mapper.Map<IReadOnlyList<GetProgrammingScriptRequest>>(packages);
		// The product is mapped once, and the same instance is assigned to every request below.
		var product = ctx.Mapper.Map<Product>(src.ChassisIdentifier);

		foreach (var item in result)
		{
			item.RepairOrderNumber = src.RepairOrderNumber;
			item.Product = product;
		}

		return result;
	}
}
