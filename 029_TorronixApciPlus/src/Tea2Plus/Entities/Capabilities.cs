/*
 * Holds whether DoIP is supported and an MSW VAP version string. IsSupported reports
 * PrefailedDtcsRequest only when the version is "VAP2.0", ignoring letter case through ToUpper.
 * Any other functionality reports false.
 */
namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class Capabilities
    {
        public enum Functionality
        {
            PrefailedDtcsRequest
        }

        public Capabilities()
        {
        }

        public Capabilities(bool isDoipSupported) : this(isDoipSupported, null)
        {
        }

        public Capabilities(bool isDoipSupported, string mswVapVersion)
        {
            IsDoipSupported = isDoipSupported;
            MswVapVersion = mswVapVersion;
        }

        public Capabilities(Capabilities other) : this(other.IsDoipSupported, other.MswVapVersion)
        {
        }

        public bool IsDoipSupported { get; set; }

        public string MswVapVersion { get; set; }

        public bool IsSupported(Functionality functionality)
        {
            if (functionality == Functionality.PrefailedDtcsRequest)
            {
                // A null version means the request is unsupported.
                return (MswVapVersion != null && MswVapVersion.ToUpper() == "VAP2.0");
            }

            return false;
        }
    }
}
