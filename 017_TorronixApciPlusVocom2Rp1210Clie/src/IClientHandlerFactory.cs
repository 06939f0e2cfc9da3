/*
 * Factory contract that builds a client handler bound to one stream connection.
 */
namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    internal interface IClientHandlerFactory {
        IClientHandler Create(int clientId, IStreamConnection connection);
    }
}
