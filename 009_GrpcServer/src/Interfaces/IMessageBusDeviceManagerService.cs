namespace GrpcServer.Interfaces
{
    /// <summary>
    /// The message bus that routes to the device manager.
    /// </summary>
    interface IMessageBusDeviceManagerService : IMessageBus
    {
    }
}
