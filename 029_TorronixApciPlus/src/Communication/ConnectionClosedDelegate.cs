/*
 * Handler signature that receives the connection that was closed.
 */
namespace Torronix.ApciPlus.Communication
{
    public delegate void ConnectionClosedDelegate(IConnection connection);
}
