/*
 * Exposes package-manager operations over the message bus. The constructor maps each message name
 * to a handler that unpacks the deserialised request into a package-manager call. Handlers
 * returning an observable stream one response message per emitted item, while others produce a
 * single response. canPrepareOffline takes no request body at all.
 */
using GrpcServer.Domain;
using GrpcServer.Interfaces;
using GrpcServer.MessageBus;
using ElvaRo.Core.Interfaces;
using Dordera.ProdCom.Types.Services.PackageManager;
using IPackageManagerService = Dordera.ProdCom.Types.Services.PackageManager.IPackageManagerService;
using Dordera.ProdCom.Types.Model.Package;
using System.Reactive.Linq;

namespace GrpcServer.Services;

/// <summary>
/// The name given to this bus; registration is as IMessageBus.
/// </summary>
[MessageBus("PackageManager")]
internal class MessageBusPackageManagerService : MessageBusServiceBase<IPackageManagerService>, IMessageBusPackageManagerService
{
    public MessageBusPackageManagerService
        (ISerializer serializer, IPackageManagerService packageManagerService)
        : base(serializer, packageManagerService)
    {
        RegisterFunction
            <PrepareOfflineMessage, IPrepareOfflineProgress>
        
            ("prepareOffline", (req, pm) => pm.PrepareOffline(req.Header, req.Requests));
        
        // ToObservable turns the stored-packages result into an IObservable, which selects the
        // streaming overload. Each emitted package is then serialised into its own response
        // message with the request's id.
        RegisterFunction
            <GetStoredPackagesMessage, IOfflinePackage>
        
            ("getStoredPackages", (req, pm) => 
                pm.GetStoredPackages(req.ChassisIds, req.Query, req.OmitFields)
                .ToObservable()
            );
        
        // Converted to an observable like getStoredPackages, so resources are returned as a stream
        // of messages.
        RegisterFunction
            <GetStoredResourcesMessage, IResource>
        
            ("getStoredResources", (req, pm) =>
                pm.GetStoredResources(req.Uris)
                .ToObservable()
            );
        
        RegisterFunction
            <SaveReportMessage, IPackageManagerResponse>

            ("saveReport", (req, pm) => pm.SaveReport(req.ReportInputs));

        RegisterFunction
            <UpdateOperationPackageStatusMessage, IPackageManagerResponse>
            ("updateOperationPackageStatus", (req, pm) => pm.UpdateOperationPackageStatus(req.ChassisIdentifier, req.Id, req.Status));

        RegisterFunction
            <SendReportMessage, IPackageManagerResponse>
            ("sendReport", (req, pm) => pm.SendReport(req.ChassisIds, req.Header));

        // Uses the body-less overload: any payload sent with this name is ignored, and the boolean
        // is serialised as the single response.
        RegisterFunction<bool>("canPrepareOffline", pm => pm.CanPrepareOffline());
    }
}
