/*
 * Hands out a new ClientHandler for each client id and connection through one shared factory.
 */
using System;

namespace Torronix.ApciPlus.Vocom2Rp1210Client;

internal class ClientHandlerFactory : IClientHandlerFactory
{
    private ClientHandlerFactory()
    {
    }

    public IClientHandler Create(int clientId, IStreamConnection connection)
    {
        return new ClientHandler(clientId, connection);
    }

    private static readonly Lazy<IClientHandlerFactory> lazyInstance = new(() =>
        new ClientHandlerFactory());

    /// <summary>
    /// Must stay below lazyInstance, because static initializers run in order and reading Value
    /// here builds the factory during type initialization.
    /// </summary>
    public static readonly IClientHandlerFactory Instance = lazyInstance.Value;
}
