namespace Torronix.ApciPlus.Tea2.Entities;

/// <summary>
/// Identification record kinds; each comment gives the record's byte length and its identifier
/// type.
/// </summary>
public enum ModuleType
{
    subHW, // 3 byte Hardware Subpart Number of type X3 30 06 05
    subSW, // 3 byte Software Subpart Number of type X3 33 06 05
    subDst, //7 byte Subsystem Name of type X3 33 02 11
    bootSw, //7 byte Boot Software Identifier of type F1 81
    CSW, //13 byte Calibration Part Number of type X4 33 06 01
    subCSW, //3 byte Calibration Software Subpart Number of type X3 33 06 01
    HW, //11 byte ECU Hardware Number of type F1 91
    MSW, //11 byte- ECU Software Number of type F1 95
    DS1, //11 byte ECU Data Set Part Number1 of type F1 9A
    DS2 //11 byte ECU Data Set Part Number2 of type F1 92
}
