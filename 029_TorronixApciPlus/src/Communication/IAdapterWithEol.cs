/*
 * Adapter that switches EOL on or off for a given connection.
 */
namespace Torronix.ApciPlus.Communication
{
    public interface IAdapterWithEol
    {
        void SetEolOn(IConnection connection);
        void SetEolOff(IConnection connection);
    }
}
