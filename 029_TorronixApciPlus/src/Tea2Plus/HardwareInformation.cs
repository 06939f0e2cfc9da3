namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// What the data source knows of a hardware or primary bootloader part number: its reset time
    /// limits and whether it talks DoIP.
    /// </summary>
    public class HardwareInformation
    {
        public HardwareInformation(uint maximumHardResetTime, uint maximumKeyOffOnResetTime, bool isDoipSupported)
            : this(new MaximumResetTimes(maximumHardResetTime, maximumKeyOffOnResetTime), isDoipSupported)
        {
        }

        public HardwareInformation(MaximumResetTimes maximumResetTimes, bool isDoipSupported)
        {
            MaximumResetTimes = maximumResetTimes;
            IsDoipSupported = isDoipSupported;
        }

        public MaximumResetTimes MaximumResetTimes { get; }

        public bool IsDoipSupported { get; }
    }
}
