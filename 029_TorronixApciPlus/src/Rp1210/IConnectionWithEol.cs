/*
 * Turns end-of-line handling on or off for a connection.
 */
namespace Torronix.ApciPlus.Rp1210
{
    interface IConnectionWithEol
    {
        void SetEolOff();

        void SetEolOn();
    }
}
