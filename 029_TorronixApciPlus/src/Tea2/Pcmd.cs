/*
 * Byte command and response codes for logins, logouts, memory reads and writes, flash erase and
 * write, part number queries, PPID pages and baud setting. The last block adds alias names that
 * share values with earlier members.
 */
namespace Torronix.ApciPlus.Tea2
{
    public enum Pcmd : byte
    {
        /// <summary>
        /// Enum.ToString on 0x09 may return either Acknowledge or NACK, since both share the value;
        /// the same holds for each alias pair.
        /// </summary>
        Acknowledge = 0x09,

        SubAssemblyPartnumber = 0x2A,
        SubCswPartnumber = 0x31,

        EncryptedLogin =                0x28,
        EnableBroadcast =               0x36,
        DisableBroadcast =              0x37,
        LoginReadWriteEepromArea =      0x38,
        LoginReadEepromArea =           0x39,
        LoginMasterReadEeprom =         0x3D,
        LoginReadFlash =                0x3F,
        LoginReadWriteRamWriteFlash =   0x40,

        LogoutFromEeprom = 		0x07,
        LogoutFromRamAndFlash =		0x43,

        ReadEepromCells = 		0x3A,
        ReadRamAndFlash3Byte =          0x4B,
        ReadRam2Byte = 			0x41,

        WriteEeprom = 			0x3B,
        WriteRam2ByteAddress = 		0x42,
        WriteRam3ByteAddress = 		0x4C,

        SynchronousFlashErase =         0x4D,
        AsynchronousFlashErase =        0x4E,
        /// <summary>
        /// The eight offset writes are consecutive: offset n is 0x4F + n, so offset 3 is 0x52.
        /// </summary>
        WriteFlash2ByteAddressOffset1 =  0x50,
        WriteFlash2ByteAddressOffset2 =  0x51,
        WriteFlash2ByteAddressOffset3 =  0x52,
        WriteFlash2ByteAddressOffset4 =  0x53,
        WriteFlash2ByteAddressOffset5 =  0x54,
        WriteFlash2ByteAddressOffset6 =  0x55,
        WriteFlash2ByteAddressOffset7 =  0x56,
        WriteFlash2ByteAddressOffset8 =  0x57,
        WriteFlash3ByteAddress =        0x4F,
        FlashDownloadComplete =         0x58,

        ResetSASData =			0x65,
        ProgramPPid =			0x69,

        RespRead2ByteRam = 		0xDB,
        RespReadEeprom = 		0xE8,
        RespTest = 			0xEA,
        RespRead3ByteRam =              0xEB,
        CommandReject = 		0xE2,
        RespSubAssemblyPartnumber = 	0xEC,
        RespSubCswPartnumber = 		0xF0,

        /// <summary>
        /// Page codes are not in numeric order (0xD4, 0xD3, 0xD2, then 0xDE, then 0xF5 upward), so
        /// a page number cannot be computed; use the member.
        /// </summary>
        PpidPage1 = 0xD4,
        PpidPage2 = 0xD3,
        PpidPage3 = 0xD2,
        PpidPage4 = 0xDE,
        PpidPage5 = 0xF5,
        PpidPage6 = 0xF6,
        PpidPage7 = 0xF7,
        PpidPage8 = 0xF8,

        SetBaudRate = 0xFA,

        /// <summary>
        /// The ported layer's (ApciPorted) names. NACK is the reply it takes as success, so it is
        /// the acknowledge; an access denial is the unit's refusal.
        /// </summary>
        NACK = Acknowledge,
        ACCESSDENIEDEPL = CommandReject,
        COMPONENT_IDENTIFICATION = SubAssemblyPartnumber,
        STRING = RespSubAssemblyPartnumber,
        CSW_IDENTIFICATION = SubCswPartnumber,
        SUB_CSW_STRING = RespSubCswPartnumber
    }
}
