/*
 * Declares the database side of the APCI wrapper for interop: a numbered enum of database
 * functions, and classes laid out sequentially with 4-byte packing so that test, parameter, PID
 * and PPID data can be marshaled field by field. The three data classes can be cloned into
 * independent copies. PPIDStruct also defines value equality over its data fields, with a hash
 * that is computed once and then cached. ApcidbException ties a failure to a byte return code and
 * optionally to one of the enum's functions, whose member name it writes into the message.
 */
using System.Runtime.InteropServices;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.ApciWrapper;

/// <summary>
/// Holds only nested types. IApci.cs imports them unqualified with a using static directive, so
/// renaming a nested type also breaks code there.
/// </summary>
public static class ApciDb
{
    /// <summary>
    /// Backed by short, so every value must fit in 16 bits. Each member has an explicit number, so
    /// reordering or inserting members leaves existing values unchanged. The numbers run from 1001
    /// to 1101 with gaps, for example 1009–1010, so code must not assume they are contiguous.
    /// ApcidbException prints the member name, so renaming a member changes exception messages.
    /// </summary>
    public enum ApciDbFunctions : short
    {
        /// <summary>
        /// 1001
        /// </summary>
        DbGetInterfaceVersion = 1001,

        /// <summary>
        /// 1002
        /// </summary>
        DbOpen = 1002,

        /// <summary>
        /// 1003
        /// </summary>
        DbClose = 1003,

        /// <summary>
        /// 1004
        /// </summary>
        DbSetModeForCode = 1004,

        /// <summary>
        /// 1005
        /// </summary>
        DbResetAllCodes = 1005,

        /// <summary>
        /// 1006
        /// </summary>
        DbSetLanguage = 1006,

        /// <summary>
        /// 1007
        /// </summary>
        DbGetFunctionGroup = 1007,

        /// <summary>
        /// 1008
        /// </summary>
        DbGetMidCaption = 1008,

        /// <summary>
        /// 1011
        /// </summary>
        DbGetFirstGroup = 1011,

        /// <summary>
        /// 1012
        /// </summary>
        DbGetNextGroup = 1012,

        /// <summary>
        /// 1013
        /// </summary>
        DbGetGroupCaption = 1013,

        /// <summary>
        /// 1014
        /// </summary>
        DbGetFirstParameterCode = 1014,

        /// <summary>
        /// 1015
        /// </summary>
        DbGetNextParameterCode = 1015,

        /// <summary>
        /// 1016
        /// </summary>
        DbGetParameterCaption = 1016,

        /// <summary>
        /// 1017
        /// </summary>
        DbGetParameterSubCaption = 1017,

        /// <summary>
        /// 1018
        /// </summary>
        DbGetParameterProperties = 1018,
        DbGetEnumCaption = 1019,
        DbGetFirstEnumValue = 1020,
        DbGetNextEnumValue = 1021,
        DbGetEnumValueCaption = 1022,
        DbGetFirstCoupledSubDataset = 1023,
        DbGetNextCoupledSubDataset = 1024,
        DbGetFirstCoupledParameter = 1025,
        DbGetNextCoupledParameter = 1026,
        DbGetPidProperties = 1027,
        DbGetPidCaption = 1028,
        DbGetPidSubCaption = 1029,
        DbGetPPidProperties = 1030,
        DbGetPPidCaption = 1031,
        DbGetPPidSubCaption = 1032,
        DbGetFirstUnitCodeForQuantityCode = 1033,
        DbGetNextUnitCodeForQuantityCode = 1034,
        DbGetUnitCaption = 1035,
        DbGetFirstQuantityCode = 1036,
        DbGetNextQuantityCode = 1037,
        DbGetQuantityCaption = 1038,
        DbConvertNumericDataToUnit = 1039,
        DbExecuteSql = 1040,
        DbBeginTrans = 1041,
        DbCommitTrans = 1042,
        DbRollback = 1043,
        DbGetLastUpdateDate = 1044,
        /// <summary>
        /// No member has 1045, so DbCompactDatabase does not follow DbGetLastUpdateDate by one.
        /// </summary>
        DbCompactDatabase = 1046,
        DbRepairDatabase = 1047,
        DbTestGetTestInfo = 1048,
        /// <summary>
        /// No member has 1049 to 1051.
        /// </summary>
        DbGetSidCaption = 1052,
        DbGetPsIdCaption = 1053,
        DbGetFmiCaption = 1054,
        DbGetParameterDescription = 1055,
        DbGetMinAndMaxParameterCodesForParameterCode = 1056,
        DbSetMeasurementLocale = 1057,
        DbTerminate = 1058,
        DbRequestCreate = 1059,
        DbRequestDelete = 1060,
        DbRequestAddParameterProperties = 1061,
        DbRequestAddParameterCode = 1062,
        DbRequestGetParameterProperties = 1063,
        DbRequestGetParameterCode = 1064,
        DbFilterCreate = 1065,
        DbFilterDelete = 1066,
        DbFilterSetMid = 1067,
        DbFilterSetSwPartNumber = 1068,
        DbFilterSetDs1PartNumber = 1069,
        DbFilterSetGroup = 1070,
        DbFilterAddArea = 1071,
        DbFilterAddLevel = 1072,
        DbRequestExecute = 1073,
        DbRequestMoveNext = 1074,
        DbFilterAddCoupledWith = 1075,
        DbRequestAddCoupledParameterData = 1076,
        DbRequestGetCoupledParameterData = 1077,
        DbGetPartNumberCaption = 1078,
        DbGetPartNumberType = 1079,
        DbGetFirstFilterId = 1080,
        DbGetNextFilterId = 1081,
        DbFilterAddFilterId = 1082,
        DbGetFirstProductId = 1083,
        DbGetNextProductId = 1084,
        DbFilterSetProductId = 1085,
        DbGetFirstMid = 1086,
        DbGetNextMid = 1087,
        DbGetFirstMidCaption = 1088,
        DbGetNextMidCaption = 1089,
        DbGetDatabaseIdentifier = 1090,
        DbSetDatabaseIdentifier = 1091,
        DbClearLanguage = 1092,
        DbGetSwProperties = 1093,
        DbRequestAddParameterCaption = 1094,
        DbRequestGetParameterCaption = 1095,
        DbRequestAddParameterDescription = 1096,
        DbRequestGetParameterDescription = 1097,
        DbGetParameterDescriptionEx = 1098,
        DbGetDatabaseStatus = 1099,
        DbGetFirstDesignHistory = 1100,
        DbGetNextDesignHistory = 1101,
    }

    /// <summary>
    /// Native layout is a single inline block of 20 bytes and nothing else.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public class TestInfo
    {
        /// <summary>
        /// ByValArray embeds the bytes in the structure rather than passing a pointer, which fixes
        /// the native size at 20.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
	    public byte[]? bBuffer;
    }

    /// <summary>
    /// Declaration order fixes the native offsets, so fields must not be reordered. Pack = 4 caps
    /// alignment at 4: the doubles sit at 0 and 8, the two codes take 16–27, nMask is at 28, the
    /// four bytes take 32–35, the axis codes take 36–47, and the shorts sit at 48 and 50. The whole
    /// layout comes to 152 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public class ParameterStruct : ICloneable
    {
        public double dMin;

        public double dMax;

        /// <summary>
        /// StructLayout defaults to ANSI, so this is 6 inline bytes: at most five characters plus a
        /// terminator. The same holds for the other three code strings.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string szMinParameterCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string szMaxParameterCode;

        public int nMask;

        public byte bFormat;

        public byte bLevel;

        public byte bDataSize;

        public byte bEditLevel;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string szXAxisParameterCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string szYAxisParameterCode;

        public short sXAxisNumberOfData;

        public short sYAxisNumberOfData;

        public byte bUnitCode;

        public byte bQuantityCode;

        /// <summary>
        /// Only field preceded by padding. bQuantityCode ends at offset 53, so the next 4-aligned
        /// offset, 56, is used and bytes 54–55 stay empty.
        /// </summary>
        public int nEnumCode;

        public byte bAreaNumber;

        public byte bNumberOfDecimals;

        /// <summary>
        /// 90 inline bytes starting at offset 62 and ending at 151, which completes the 152-byte
        /// layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 90)]
        public byte[] bBuffer;

        /// <summary>
        /// Strings are immutable, so sharing them still gives an independent clone. The buffer is
        /// copied so that writes to one object's bytes do not show in the other. A null buffer
        /// becomes a zero-filled 90-byte array, so a clone never has a null buffer.
        /// </summary>
        public object Clone()
        {
            return new ParameterStruct()
            {
                dMin = dMin,
                dMax = dMax,
                szMinParameterCode = szMinParameterCode,
                szMaxParameterCode = szMaxParameterCode,
                nMask = nMask,
                bFormat = bFormat,
                bLevel = bLevel,
                bDataSize = bDataSize,
                bEditLevel = bEditLevel,
                szXAxisParameterCode = szXAxisParameterCode,
                szYAxisParameterCode = szYAxisParameterCode,
                sXAxisNumberOfData = sXAxisNumberOfData,
                sYAxisNumberOfData = sYAxisNumberOfData,
                bUnitCode = bUnitCode,
                bQuantityCode = bQuantityCode,
                nEnumCode = nEnumCode,
                bAreaNumber = bAreaNumber,
                bNumberOfDecimals = bNumberOfDecimals,
                bBuffer = bBuffer switch
                {
                    null => new byte[90],
                    _ => bBuffer.ToArray()
                }
            };
        }
    }

    /// <summary>
    /// Declaration order fixes the offsets. With Pack = 4, there are three padding bytes after
    /// bSigned at 16, so nTransmissionUpdatePeriod lands at 20. The doubles sit at 24 and 32, nMask
    /// is at 44 after bFormat at 40, and the final three bytes bring the size to 52 after rounding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public class PIDStruct : ICloneable
    {
        public short sPIDNumber;

        public byte bNumberOfDecimals;
        
        public byte bInvert;
        
        public float sPreOffset;

        public float sOffset;

        public float sResolution;

        public byte bSigned;

        public int nTransmissionUpdatePeriod;

        public double dMin;

        public double dMax;

        public byte bFormat;

        public int nMask;

        public byte bPriority;

        public byte bUnitCode;

        public byte bQuantityCode;

        /// <summary>
        /// Every field is a value type, so a plain field-by-field copy already yields a fully
        /// independent object.
        /// </summary>
        public object Clone()
        {
            return new PIDStruct()
            {
                sPIDNumber = sPIDNumber,
                bNumberOfDecimals = bNumberOfDecimals,
                bInvert = bInvert,
                sPreOffset = sPreOffset,
                sOffset = sOffset,
                sResolution = sResolution,
                bSigned = bSigned,
                nTransmissionUpdatePeriod = nTransmissionUpdatePeriod,
                dMin = dMin,
                dMax = dMax,
                bFormat = bFormat,
                nMask = nMask,
                bPriority = bPriority,
                bUnitCode = bUnitCode,
                bQuantityCode = bQuantityCode
            };
        }
    }

    /// <summary>
    /// Sealed and equatable by value over its fourteen data fields. That lets instances serve as
    /// dictionary or set keys, provided they are not changed after hashing.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public sealed class PPIDStruct : IEquatable<PPIDStruct>, ICloneable
    {
        public short sPPIDNumber;

        public byte bNumberOfDecimals;

        public byte bInvert;

        public float sPreOffset;

        public float sOffset;

        public float sResolution;

        public byte bSigned;

        public int nTransmissionUpdatePeriod;

        public double dMin;

        public double dMax;

        public byte bFormat;

        public int nMask;

        public byte bUnitCode;

        public byte bQuantityCode;

        /// <summary>
        /// Null until GetHashCode first runs, and not part of Equals. A new or cloned instance
        /// starts with null.
        /// </summary>
        private int? storedHashCode;

        /// <summary>
        /// Each setter passes the new value through HashCodeHelper.Guard together with the cached
        /// hash, and stores what it returns. Writing a public field directly skips this call.
        /// </summary>
        public short SPPIDNumber { get => sPPIDNumber; set => sPPIDNumber = HashCodeHelper.Guard(storedHashCode, value); }

        public byte BNumberOfDecimals { get => bNumberOfDecimals; set => bNumberOfDecimals = HashCodeHelper.Guard(storedHashCode, value); }

        public byte BInvert { get => bInvert; set => bInvert = HashCodeHelper.Guard(storedHashCode, value); }

        public float SPreOffset { get => sPreOffset; set => sPreOffset = HashCodeHelper.Guard(storedHashCode, value); }

        public float SOffset { get => sOffset; set => sOffset = HashCodeHelper.Guard(storedHashCode, value); }

        public float SResolution { get => sResolution; set => sResolution = HashCodeHelper.Guard(storedHashCode, value); }

        public byte BSigned { get => bSigned; set => bSigned = HashCodeHelper.Guard(storedHashCode, value); }

        public int NTransmissionUpdatePeriod { get => nTransmissionUpdatePeriod; set => nTransmissionUpdatePeriod = HashCodeHelper.Guard(storedHashCode, value); }

        public double DMin { get => dMin; set => dMin = HashCodeHelper.Guard(storedHashCode, value); }

        public double DMax { get => dMax; set => dMax = HashCodeHelper.Guard(storedHashCode, value); }

        public byte BFormat { get => bFormat; set => bFormat = HashCodeHelper.Guard(storedHashCode, value); }

        public int NMask { get => nMask; set => nMask = HashCodeHelper.Guard(storedHashCode, value); }

        public byte BUnitCode { get => bUnitCode; set => bUnitCode = HashCodeHelper.Guard(storedHashCode, value); }

        public byte BQuantityCode { get => bQuantityCode; set => bQuantityCode = HashCodeHelper.Guard(storedHashCode, value); }

        /// <summary>
        /// Goes through the property setters rather than the fields. The new object's
        /// storedHashCode is still null at that point, so Guard receives null for each assignment.
        /// </summary>
        public object Clone()
        {
            return new PPIDStruct()
            {
                SPPIDNumber = SPPIDNumber,
                BNumberOfDecimals = BNumberOfDecimals,
                BInvert = BInvert,
                SPreOffset = SPreOffset,
                SOffset = SOffset,
                SResolution = SResolution,
                BSigned = BSigned,
                NTransmissionUpdatePeriod = NTransmissionUpdatePeriod,
                DMin = DMin,
                DMax = DMax,
                BFormat = BFormat,
                NMask = NMask,
                BUnitCode = BUnitCode,
                BQuantityCode = BQuantityCode,
            };
        }

        /// <summary>
        /// Null yields false. Because no == operator is declared, the second check compares
        /// references and short-cuts the identical-instance case. Floating fields use Equals rather
        /// than ==, so two NaN values count as equal.
        /// </summary>
        public bool Equals(PPIDStruct? other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            return sPPIDNumber == other.sPPIDNumber
                && bNumberOfDecimals == other.bNumberOfDecimals
                && bInvert == other.bInvert
                && sPreOffset.Equals(other.sPreOffset)
                && sOffset.Equals(other.sOffset)
                && sResolution.Equals(other.sResolution)
                && bSigned == other.bSigned
                && nTransmissionUpdatePeriod == other.nTransmissionUpdatePeriod
                && dMin.Equals(other.dMin)
                && dMax.Equals(other.dMax)
                && bFormat == other.bFormat
                && nMask == other.nMask
                && bUnitCode == other.bUnitCode
                && bQuantityCode == other.bQuantityCode;
        }

        /// <summary>
        /// Anything that is not a PPIDStruct, including null, is unequal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj is PPIDStruct p && Equals(p);
        }

        /// <summary>
        /// The first call computes the hash, stores it and returns it. Later calls return the
        /// stored value without recomputing. The cast is needed because the assignment expression
        /// has type int?.
        /// </summary>
        public override int GetHashCode()
        {
            return storedHashCode
                ?? (int)(storedHashCode = CreateHashCode());


            int CreateHashCode()
            {
                // Adds the same fourteen fields that Equals compares, so objects that are equal
                // when hashed get equal hashes. The order of the Add calls affects the result.
                HashCode hashCode = new();
                hashCode.Add(sPPIDNumber);
                hashCode.Add(bNumberOfDecimals);
                hashCode.Add(bInvert);
                hashCode.Add(sPreOffset);
                hashCode.Add(sOffset);
                hashCode.Add(sResolution);
                hashCode.Add(bSigned);
                hashCode.Add(nTransmissionUpdatePeriod);
                hashCode.Add(dMin);
                hashCode.Add(dMax);
                hashCode.Add(bFormat);
                hashCode.Add(nMask);
                hashCode.Add(bUnitCode);
                hashCode.Add(bQuantityCode);

                return hashCode.ToHashCode();
            }
        }
    }

    /// <summary>
    /// Carries the return code and, for the three-argument constructor, the failing function
    /// alongside a formatted message.
    /// </summary>
    public class ApcidbException : Exception
    {
        /// <summary>
        /// Left at its default of 0 by the two-argument constructor, and 0 matches no named member.
        /// </summary>
        public ApciDbFunctions Function { get; private set; }

        public byte ReturnCode { get; private set; }

        public ApcidbException(string message, byte returnCode) : base(FormatMessage(message, returnCode))
        {
            ReturnCode = returnCode;
        }

        public ApcidbException(string message, byte returnCode, ApciDbFunctions function) : base(FormatMessage(message, returnCode, function.ToString()))
        {
            Function = function;
            ReturnCode = returnCode;
        }

        /// <summary>
        /// With message "Open failed", return code 3 and function DbOpen, this gives "Open failed.
        /// Returncode = 3, Function = DbOpen". With an empty function, the text stops after the
        /// return code.
        /// </summary>
        private static string FormatMessage(string message, byte returnCode, string function = "")
        {
            return $"{message}. Returncode = {returnCode}{(string.IsNullOrEmpty(function) ? function : $", Function = {function}")}";
        }
    }
}
