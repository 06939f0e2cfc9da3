/*
 * Holds six process-wide 32-bit permission words that gate APCI operations, and derives them from
 * a 20-word password. SetPassword unmasks the password and checks two consistency relations among
 * its words. If both hold, it computes each permission word from a pair of password words and a
 * constant. If either fails, it zeroes all six words, so every permission reads false. Each
 * permission property tests one bit of one word at the moment it is read, so results change as
 * soon as SetPassword runs. The level-based read and write checks map a level from 1 to 7 onto
 * private per-level bits.
 */
using System;
using Torronix.ApciPlus.ApciWrapper;

namespace Torronix.ApciPlus.ApciPorted
{
    // Summary: This class handles the internal authorisation for APCI calls.
    internal class Authorization
    {
        
        #region bitmasks
        
        #region Read Parameter
        
        /// <summary>
        /// Each property tests a single bit in one of the six words, so the same bit value can be
        /// reused only in a different word. For example, ulAL1 = 0x00000021 makes levels 1 and 3
        /// readable but not level 2, because 0x00004000 is clear. Read levels are reached only
        /// through ENABLE_READ_PARAMETER.
        /// </summary>
        private static bool ENABLE_READ_PARAMETER_LEVEL_1 { get { return (ulAL1 & 0x00000001) != 0; } }
        private static bool ENABLE_READ_PARAMETER_LEVEL_2 { get { return (ulAL1 & 0x00004000) != 0; } }
        private static bool ENABLE_READ_PARAMETER_LEVEL_3 { get { return (ulAL1 & 0x00000020) != 0; } }
        private static bool ENABLE_READ_PARAMETER_LEVEL_4 { get { return (ulAL1 & 0x02000000) != 0; } }
        private static bool ENABLE_READ_PARAMETER_LEVEL_5 { get { return (ulAL2 & 0x00000004) != 0; } }
        private static bool ENABLE_READ_PARAMETER_LEVEL_6 { get { return (ulAL2 & 0x00000400) != 0; } }
        private static bool ENABLE_READ_PARAMETER_LEVEL_7 { get { return (ulAL2 & 0x08000000) != 0; } }

        #endregion
        
        #region Parameter Parsing

        /// <summary>
        /// Parameter parsing and communication status both read ulAL1 and sit on bits distinct from
        /// the read and write level bits that share that word.
        /// </summary>
        internal static bool ENABLE_PARAMETER_PARSING { get { return (ulAL1 & 0x00000002) != 0; } }
        #endregion
        
        #region Get communication status

        internal static bool ENABLE_GET_COMMUNICATION_STATUS { get { return (ulAL1 & 0x00000008) != 0; } }
        #endregion

        #region Communication control

        /// <summary>
        /// Most communication-control rights come from ulAL1; opening communication alone is taken
        /// from ulAL3, so it can be granted independently of closing or resetting.
        /// </summary>
        internal static bool ENABLE_MONITORING { get { return (ulAL1 & 0x00000800) != 0; } }
        internal static bool ENABLE_CLOSE_COMMUNICATION { get { return (ulAL1 & 0x00001000) != 0; } }
        internal static bool ENABLE_SOFT_RESET { get { return (ulAL1 & 0x00010000) != 0; } }
        internal static bool ENABLE_ENABLE_BROADCAST { get { return (ulAL1 & 0x00200000) != 0; } }
        internal static bool ENABLE_DISABLE_BROADCAST { get { return (ulAL1 & 0x01000000) != 0; } }
        internal static bool ENABLE_OPEN_COMMUNICATION { get { return (ulAL3 & 0x00000040) != 0; } }
        #endregion
        
        #region Write Parameter

        /// <summary>
        /// Write levels are spread over ulAL1, ulAL2 and ulAL3 rather than kept in one word, and
        /// are reached only through ENABLE_WRITE_PARAMETER.
        /// </summary>
        private static bool ENABLE_WRITE_PARAMETER_LEVEL_1 { get { return (ulAL2 & 0x00010000) != 0; } }
        private static bool ENABLE_WRITE_PARAMETER_LEVEL_2 { get { return (ulAL1 & 0x40000000) != 0; } }
        private static bool ENABLE_WRITE_PARAMETER_LEVEL_3 { get { return (ulAL1 & 0x00000400) != 0; } }
        private static bool ENABLE_WRITE_PARAMETER_LEVEL_4 { get { return (ulAL1 & 0x00800000) != 0; } }
        private static bool ENABLE_WRITE_PARAMETER_LEVEL_5 { get { return (ulAL1 & 0x00020000) != 0; } }
        private static bool ENABLE_WRITE_PARAMETER_LEVEL_6 { get { return (ulAL3 & 0x00080000) != 0; } }
        private static bool ENABLE_WRITE_PARAMETER_LEVEL_7 { get { return (ulAL3 & 0x00800000) != 0; } }

        #endregion
        
        #region Read First Fault Code

        /// <summary>
        /// The first and next fault-code reads are granted by separate bits in different words
        /// (ulAL3 and ulAL2), so one can be enabled without the other.
        /// </summary>
        internal static bool ENABLE_READ_FIRST_FAULT_CODE { get { return (ulAL3 & 0x00000020) != 0; } }
        #endregion
        
        #region Read Next Fault Code
        
        internal static bool ENABLE_READ_NEXT_FAULT_CODE { get { return (ulAL2 & 0x00000002) != 0; } }
        #endregion
        
        #region Read First Extended Fault Code

        internal static bool ENABLE_READ_FIRST_EXTENDED_FAULTCODE { get { return (ulAL1 & 0x00000080) != 0; } }
        #endregion
        
        #region Read Next Extended Fault Code

        internal static bool ENABLE_READ_NEXT_EXTENDED_FAULT_CODE { get { return (ulAL2 & 0x40000000) != 0; } }
        #endregion

        #region Clear Fault Event Memory

        internal static bool ENABLE_CLEAR_FAULT_CODES { get { return (ulAL2 & 0x00000008) != 0; } }
        internal static bool ENABLE_CLEAR_SINGLE_FAULT_CODE { get { return (ulAL2 & 0x00000200) != 0; } }
        
        #endregion

        #region Enter EOL mode

        internal static bool ENABLE_ENTER_EOL_MODE { get { return (ulAL3 & 0x00000001) != 0; } }

        #endregion

        #region Enter Leave EOL mode

        internal static bool ENABLE_LEAVE_EOL_MODE { get { return (ulAL3 & 0x01000000) != 0; } }

        #endregion
        
        #region Reset trip data

        internal static bool ENABLE_RESET_TRIP_DATA { get { return (ulAL3 & 0x00000004) != 0; } }

        #endregion
        
        #region Read software part number

        internal static bool ENABLE_READ_SUB_ASSEMBLY_PART_NUMBER { get { return (ulAL2 & 0x00004000) != 0; } }

        #endregion
        
        #region Get current time

        internal static bool ENABLE_GET_CURRENT_TIME { get { return (ulAL3 & 0x00001000) != 0; } }

        #endregion

        #region Verify baudrate

        internal static bool ENABLE_VERIFY_BAUDRATE { get { return (ulAL1 & 0x00000200) != 0; } }
        #endregion
                
        #region Execute tests

        /// <summary>
        /// All test-execution permissions come from ulAL5, which SetPassword derives from password
        /// words 14 and 6.
        /// </summary>
        internal static bool ENABLE_TEST_EXECUTE_TEST { get { return (ulAL5 & 0x01000000) != 0; } }
        internal static bool ENABLE_TEST_GET_STATUS_INPUT { get { return (ulAL5 & 0x00000008) != 0; } }
        internal static bool ENABLE_TEST_GET_TEST_RESULT  { get { return (ulAL5 & 0x10000000) != 0; } }       
        internal static bool ENABLE_TEST_CONTROL_OUTPUT  { get { return (ulAL5 & 0x00040000) != 0; } }        

        #endregion
        #region Write Numeric Parameter

        /// <summary>
        /// Typed numeric and string parameter access all read ulAL4, unlike the level-based read
        /// and write checks, which use other words.
        /// </summary>
        internal static bool ENABLE_WRITE_NUMERIC_PARAMETER { get { return (ulAL4 & 0x00000400) != 0; } }
        #endregion
        #region Write String Parameter

        internal static bool ENABLE_WRITE_STRING_PARAMETER { get { return (ulAL4 & 0x00008000) != 0; } }
        #endregion
        #region Read Numeric Parameter

        internal static bool ENABLE_READ_NUMERIC_PARAMETER { get { return (ulAL4 & 0x00000040) != 0; } }
        #endregion
        #region Read String Parameter

        internal static bool ENABLE_READ_STRING_PARAMETER { get { return (ulAL4 & 0x20000000) != 0; } }
        #endregion
        #region Write Block

        /// <summary>
        /// The block-write rights sit in ulAL2, ulAL3 and ulAL5, so the plain and extended variants
        /// are granted independently.
        /// </summary>
        internal static bool ENABLE_WRITE_BLOCK { get { return (ulAL2 & 0x04000000) != 0; } }
        #endregion
        #region Write Block Ex

        internal static bool ENABLE_WRITE_BLOCK_EX { get { return (ulAL3 & 0x20000000) != 0; } }
        #endregion
        #region Check write block progress

        internal static bool ENABLE_CHECK_WRITE_BLOCK_PROGRESS { get { return (ulAL2 & 0x00000040) != 0; } }
        #endregion
        #region Check block

        internal static bool ENABLE_CHECK_BLOCK { get { return (ulAL3 & 0x00000800) != 0; } }
        #endregion

        #region Set Mode for code

        internal static bool ENABLE_SET_MODE_FOR_CODE { get { return (ulAL5 & 0x00000001) != 0; } }
        #endregion
        #region Check write block progress Ex

        internal static bool ENABLE_CHECK_WRITE_BLOCK_PROGRESS_EX { get { return (ulAL5 & 0x00000002) != 0; } }
        #endregion

        #region Update Firmware

        internal static bool UPDATE_FIRMWARE { get { return (ulAL2 & 0x00000010) != 0; } }
        #endregion
        #region Log Msg Expand

        /// <summary>
        /// The log-related permissions read ulAL6, which SetPassword derives from password words 18
        /// and 11.
        /// </summary>
        internal static bool LOG_MSG_EXPAND { get { return (ulAL6 & 0x10000000) != 0; } }
        #endregion
        #region RtPrepareNextGetData

        internal static bool ENABLE_RT_PRE_PNG { get { return (ulAL6 & 0x00000002) != 0; } }
        #endregion
        #region Write Log

        internal static bool WRITE_LOG { get { return (ulAL6 & 0x00000040) != 0; } }
        #endregion

        #region Encrypt/decrypt file
        internal static bool ENABLE_VCE_LOG_DATA { get { return (ulAL5 & 0x00000040) != 0; } }
        #endregion

        #region Read Numeric PPID

        internal static bool ENABLE_READ_NUMERIC_PPID { get { return (ulAL2 & 0x00100000) != 0; } }
        #endregion

        #region Program Numeric PPID

        internal static bool ENABLE_PROGRAM_NUMERIC_PPID { get { return (ulAL3 & 0x00000080) != 0; } }
        #endregion

        #region Read String PPID

        internal static bool ENABLE_READ_STRING_PPID { get { return (ulAL3 & 0x00004000) != 0; } }
        #endregion

        #region Program String PPID

        internal static bool ENABLE_PROGRAM_STRING_PPID { get { return (ulAL3 & 0x00200000) != 0; } }
        #endregion

        #region GET_LAST_UNKNOWN_ERROR

        internal static bool GET_LAST_UNKNOWN_ERROR { get { return (ulAL6 & 0x01000000) != 0; } }
        #endregion

        #region Get first MID

        /// <summary>
        /// Shift binds tighter than &amp;, so this tests 1 &lt;&lt; 18 = 0x00040000 in ulAL1, not
        /// (ulAL1 &amp; 1) shifted.
        /// </summary>
        internal static bool ENABLE_GET_FIRST_MID { get { return (ulAL1 & 0x00000001 << 18) != 0; } }
        #endregion

        #region Get next MID

        /// <summary>
        /// The same precedence applies here: the mask is 1 &lt;&lt; 22 = 0x00400000 within ulAL2.
        /// </summary>
        internal static bool ENABLE_GET_NEXT_MID { get { return (ulAL2 & 0x00000001 << 22) != 0; } }
        #endregion

        #region parameter cache

        internal static bool ENABLE_PARAMETER_CACHE { get { return (ulAL2 & 0x01000000) != 0; } }
        #endregion

        #region Mono MID

        internal static bool ENABLE_GET_SINGLE_MID { get { return (ulAL6 & 0x00000800) != 0; } }
        #endregion

        #region ENABLE_READ_NUMERIC_PID

        internal static bool ENABLE_READ_NUMERIC_PID { get { return (ulAL2 & 0x00000100) != 0; } }
        #endregion

        #region ENABLE_READ_STRING_PID

        internal static bool ENABLE_READ_STRING_PID { get { return (ulAL3 & 0x04000000) != 0; } }
        #endregion

        #region SET_LOG_MODE

        internal static bool SET_LOG_MODE { get { return (ulAL6 & 0x00002000) != 0; } }
        #endregion

        #region PatchParameter

        internal static bool ENABLE_PATCH_PARAMETERS { get { return (ulAL2 & 0x00008000) != 0; } }
        #endregion

        #region VBUS Status
        internal static bool ENABLE_GET_FINGERPRINT_DATE_AND_BLOCKINGTIME { get { return (ulAL4 & 0x00400000) != 0; } }
        #endregion

        #region Additional Read write block

        internal static bool ENABLE_GET_WRITE_BLOCK_FAILUREINFO { get { return (ulAL4 & 0x00000010) != 0; } }
        internal static bool ENABLE_GET_WRITE_BLOCK_STATISTICS { get { return (ulAL6 & 0x00000080) != 0; } }
        #endregion

        #region ClearFaultCodeExtended

        internal static bool ENABLE_CLEAR_SINGLE_EXTENDED_FAULT_CODE { get { return (ulAL3 & 0x10000000) != 0; } }
        #endregion

        #region Vendor specific
        /// <summary>
        /// These vendor-specific rights are spread over ulAL3, ulAL5 and ulAL6 and use the same
        /// single-bit test as the rest.
        /// </summary>
        internal static bool ENABLE_RESET_SAS_DATA {  get { return (ulAL3 & 0x00000010) != 0; } }
        internal static bool ENABLE_RESET_ALL_CODES { get { return (ulAL5 & 0x00000400) != 0; } }
        internal static bool ENABLE_APCI_CODE_OFF_VEHICLE_TEST { get { return (ulAL5 & 0x00002000) != 0; } }
        internal static bool SET_ECU_IN_NORMAL_MODE { get { return (ulAL6 & 0x00020000) != 0; } }
        internal static bool LOG_MSG_WRITE { get { return (ulAL5 & 0x00010000) != 0; } }
        internal static bool ENABLE_CLEAR_BLOCK { get { return (ulAL5 & 0x00020000) != 0; } }
        internal static bool ENABLE_APCI_CODE_WABCO { get { return ( (ulAL5 & 0x00100000) != 0 ); } }

        #endregion
        #endregion
        /// <summary>
        /// These are the six permission words. They start at zero, so before a successful
        /// SetPassword every property returns false, and they are shared by every caller in the
        /// process.
        /// </summary>
        private static uint ulAL1;
        private static uint ulAL2;
        private static uint ulAL3;
        private static uint ulAL4;
        private static uint ulAL5;
        private static uint ulAL6;
        #region internal Functions

        // Summary: The function produces the return value of the CALL_AUTHORIZATION
        //          if the session input is correct. The call_authorization are
        //          determined by an bitmask, AL1-... are used to enable functionality
        //          in the apci dll. 
        // Params: Password, the password which is used to create the bitmasks.
        internal static Apci.ReturnCode SetPassword(uint[] password, bool portIsInitialized)
        {
            // The password must have at least 20 elements, or the loop throws
            // IndexOutOfRangeException (NullReferenceException for null). Every element is first
            // XORed with the same constant, and all later checks and derivations use only these
            // unmasked values in temp.
            uint[] temp = new uint[20];
            for(int i=0; i< 20;++i)
            {
               temp[i]=  password[i] ^ 0x00475649;
            }

            // This is the first consistency check. A mismatch revokes all rights, including those
            // granted by an earlier successful call, and returns APCI_INVALID_AUTHORIZATION.
            if ((temp[15]^temp[5]) != 0x000C1B01)
            {
               // clear previous bits
               ulAL1 = 0;
               ulAL2 = 0;
               ulAL3 = 0;
               ulAL4 = 0;
               ulAL5 = 0;
               ulAL6 = 0;

               return Apci.ReturnCode.APCI_INVALID_AUTHORIZATION;
            }

            // Word 8 must equal the XOR of eleven other words and a constant. On failure the masks
            // are zeroed for the same reason as above, so a failed call leaves no earlier rights
            // behind.
            if (temp[8] != (temp[4] ^ temp[7]
                         ^ temp[9]  ^ temp[12]
                         ^ temp[14] ^ temp[5]
                         ^ temp[18] ^ temp[1]
                         ^ temp[3]  ^ temp[6]
                         ^ temp[11] ^ 0x01653E7C))
            {
                // clear previous bits
                ulAL1 = 0;
                ulAL2 = 0;
                ulAL3 = 0;
                ulAL4 = 0;
                ulAL5 = 0;
                ulAL6 = 0;
                return Apci.ReturnCode.APCI_INVALID_AUTHORIZATION;
            }
            // With the port already initialized, the new words are ORed in, so rights only
            // accumulate across calls and a bit set earlier stays set. Otherwise the new words
            // replace the old ones outright.
            if (portIsInitialized)
            {
                // Each word comes from two password words and its own constant. Word 6 feeds both
                // ulAL2 and ulAL5, and word 11 feeds both ulAL4 and ulAL6.
                ulAL1 |= temp[4] ^ 0x020EF512 ^ temp[1];
                ulAL2 |= temp[7] ^ 0x00257354 ^ temp[6];
                ulAL3 |= temp[9] ^ 0x000011D3 ^ temp[3];
                ulAL4 |= temp[12]^ 0x020EF486 ^ temp[11];
                ulAL5 |= temp[14]^ 0x00EA5606 ^ temp[6];
                ulAL6 |= temp[18]^ 0x00256BE8 ^ temp[11];
            }
            else
            {
                // This branch assigns instead of ORing, so bits granted by any earlier call are
                // dropped unless the new password sets them again.
                ulAL1 = temp[4] ^ 0x020EF512 ^ temp[1];
                ulAL2 = temp[7] ^ 0x00257354 ^ temp[6];
                ulAL3 = temp[9] ^ 0x000011D3 ^ temp[3];
                ulAL4 = temp[12]^ 0x020EF486 ^ temp[11];
                ulAL5 = temp[14]^ 0x00EA5606 ^ temp[6];
                ulAL6 = temp[18]^ 0x00256BE8 ^ temp[11];
            }


            // Success is reported once both checks pass, even if the derived words grant nothing
            // because their bits are zero.
            return Apci.ReturnCode.APCI_OK;
        }
        internal static bool ENABLE_READ_PARAMETER(int level)
        {
            // Only levels 1 to 7 are mapped. For example, level 5 tests 0x00000004 in ulAL2, while
            // level 0 or 8 throws ArgumentException rather than returning false.
            switch (level)
            {
                case 1:
                    return ENABLE_READ_PARAMETER_LEVEL_1;
                case 2:
                    return ENABLE_READ_PARAMETER_LEVEL_2;
                case 3:
                    return ENABLE_READ_PARAMETER_LEVEL_3;
                case 4:
                    return ENABLE_READ_PARAMETER_LEVEL_4;
                case 5:
                    return ENABLE_READ_PARAMETER_LEVEL_5;
                case 6:
                    return ENABLE_READ_PARAMETER_LEVEL_6;
                case 7:
                    return ENABLE_READ_PARAMETER_LEVEL_7;
                default:
                    throw new ArgumentException("Invalid level");
            }
        }
        internal static bool ENABLE_WRITE_PARAMETER(int level)
        {
            // This mirrors ENABLE_READ_PARAMETER using the write bits. Level 1 tests 0x00010000 in
            // ulAL2, and any level outside 1 to 7 throws ArgumentException.
            switch (level)
            {
                case 1:
                    return ENABLE_WRITE_PARAMETER_LEVEL_1;
                case 2:
                    return ENABLE_WRITE_PARAMETER_LEVEL_2;
                case 3:
                    return ENABLE_WRITE_PARAMETER_LEVEL_3;
                case 4:
                    return ENABLE_WRITE_PARAMETER_LEVEL_4;
                case 5:
                    return ENABLE_WRITE_PARAMETER_LEVEL_5;
                case 6:
                    return ENABLE_WRITE_PARAMETER_LEVEL_6;
                case 7:
                    return ENABLE_WRITE_PARAMETER_LEVEL_7;
                default:
                    throw new ArgumentException("Invalid level");
            }
        }

        #endregion
    }
}
