/*
 * Connection whose client id can be replaced with a 16-bit value.
 */
namespace Torronix.ApciPlus.Communication
{
    internal interface IConnectionWithChangableClientId
    {
        void SetNewClientId(short clientId);
    }
}
