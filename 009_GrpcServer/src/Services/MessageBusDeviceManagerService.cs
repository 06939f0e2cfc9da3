/*
 * Exposes device-manager process operations over the message bus. Each registered name
 * deserialises its request message, calls the matching device-manager method with the message's
 * Process, and serialises the single result back.
 */
using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Services.DeviceManager;
using IDeviceManagerService = Dordera.ProdCom.Types.Services.DeviceManager.IDeviceManagerService;
using GrpcServer.Domain;
using GrpcServer.Interfaces;
using GrpcServer.MessageBus;
using ElvaRo.Core.Interfaces;

namespace GrpcServer.Services;

/// <summary>
/// The name given to this bus; registration is as IMessageBus.
/// </summary>
[MessageBus("DeviceManager")]
internal class MessageBusDeviceManagerService
    : MessageBusServiceBase<IDeviceManagerService>, IMessageBusDeviceManagerService
{
    /// <summary>
    /// The base class stores the serializer and the service and rejects nulls, so each registration
    /// here can use both.
    /// </summary>
    public MessageBusDeviceManagerService(ISerializer serializer, IDeviceManagerService service) : base(serializer, service)
    {
        RegisterFunction<GetProcessStatusMessage, ProcessStatus>("getProcessStatus", (req, dm) => dm.GetProcessStatus(req.Process));
        // Null Args becomes an empty array, so the service always receives a non-null argument
        // list.
        RegisterFunction<StartProcessMessage, int>("startProcess", (req, dm)
            => dm.StartProcess(req.Process, req.Args != null ? req.Args.ToArray() : Array.Empty<string>()));
        RegisterFunction<StopProcessMessage, bool>("stopProcess", (req, dm) => dm.StopProcess(req.Process));
        RegisterFunction<GetProcessPathMessage, string>("getProcessPath", (req, dm) => dm.GetProcessPath(req.Process));
    }
}
