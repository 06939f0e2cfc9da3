/*
 * Declares an internal class with no members beyond a parameterless constructor.
 */
namespace Torronix.ApciPlus.Windows.VocomII
{
    class VocomConfig
    {
        public VocomConfig()
        {
        }
    }
}
