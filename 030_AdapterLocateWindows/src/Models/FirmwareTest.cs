namespace AdapterLocate.Windows.Models;

[Flags]
public enum FirmwareTest : byte
{
    /// <summary>
    /// Zero means no test bits are set.
    /// </summary>
    None = 0,        // Zero: no information available

    Package = 1,  // Bit 0
    Boot =    2,  // Bit 1
    App =     4,  // Bit 2
    SF2FW =   8,  // Bit 3
    SF2FPGA = 16  // Bit 4
}
