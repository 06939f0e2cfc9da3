namespace Torronix.ApciPlus.Tea2Plus.Entities;

public enum ModuleType
{
    /// <summary>
    /// The node has an invalid ModuleType, e.g. B0, in the Part Number.
    /// </summary>
    Invalid,

    /// <summary>
    /// Module Type 1 X0 X0 01 X0 00
    /// </summary>
    MainHW = 1,

    /// <summary>
    /// Module Type 2. X0 X0 02 X0 00
    /// </summary>
    SubHW = 2,

    /// <summary>
    /// Module Type 3. X0 X0 03 X0 00
    /// </summary>
    PBL = 3,

    /// <summary>
    /// Module Type 4. X0 X0 04 X0 00
    /// </summary>
    SBL = 4,

    /// <summary>
    /// Module Type 5. X0 X0 05 X0 00
    /// </summary>
    MSW = 5,

    /// <summary>
    /// Module Type 6. X0 X0 06 X0 00
    /// </summary>
    CSW = 6,

    /// <summary>
    /// Module Type 7. X0 X0 07 X0 00
    /// </summary>
    Data = 7,

    /// <summary>
    /// Module Type 8. X0 X0 08 X0 00
    /// </summary>
    DataPatch = 8
}
