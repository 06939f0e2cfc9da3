/*
 * Internal hook for reading or replacing the owning Connection.
 */
namespace Torronix.ApciPlus.Communication
{
    internal interface IParentConnection
    {
        Connection Connection { get; set; }
    }
}
