namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// What the data source knows of a main software part number.
    /// </summary>
    public class SoftwareInformation
    {
        public SoftwareInformation(string vapVersion)
        {
            VapVersion = vapVersion;
        }

        public SoftwareInformation(SoftwareInformation other) : this(other.VapVersion)
        {
        }

        public string VapVersion { get; }
    }
}
