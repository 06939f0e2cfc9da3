namespace GrpcServer.Interfaces
{
    /// <summary>
    /// The message bus that routes to the package manager.
    /// </summary>
    interface IMessageBusPackageManagerService : IMessageBus
    {
    }
}
