namespace Torronix.ApciPlus.Data
{
    /// <summary>
    /// Values are held in a byte, so every code must fit in 0 to 255; gaps such as 3, 5, 7 and 8
    /// are never assigned.
    /// </summary>
    public enum APCIDBReturnCodes : byte
    {
        SUCCESS = 0,            /**< The requested operation was performed successfully, positive response. */
        INVALID_PARAMETER = 1,  /**< The provided parameter was invalid. */
        DATABASE_NOT_OPEN = 2,  /**< The database must be open before executing the requested API call. */
        WANTED_DATA_NOT_AVAILABLE = 4,  /**< The database does not contain the requested parameter data. */
        FAIL_TO_OPEN_DATABASE = 6,      /**< Requested database file could not be opened. */
        WRONG_DB_VERSION_NUMBER = 9,
        RETURN_COMPACT_FAILED = 10,
        REPAIR_FAILED = 11,
        DATABASE_NOT_CLOSED = 12,
        ACCESS_DENIED = 13,
        CORRUPT_DATA = 14,  /**< The requested database file contains corrupted data. */
        MAX_LIMIT_REACHED = 15, /**< The function failed to complete its execution due to the a max limit, e.g max number of connections waiting to insert parameters. */
        INVALID_HANDLE = 16,    /**< The function failed to complete its execution due to the a invalid handle. */
        INVALID_FILTER = 17,    /**< The function failed to complete its execution due to the a invalid filter. */
        NO_DESIGN_LICENSE = 18, /**< The function failed to complete its execution due to invalid device connected, i.e no device license for design. */
        NOT_ALLOWED_ON_DESIGN = 19, /**< The function failed to complete its execution due to the a active design connection.
                                       This operation/function is prohibited during an active design connection. */
        /* function 'uchAPCIServerGetStatus' has failed to execute */
        FUNCTION_FAILED_MIN                     = 0x80, /**< Helper Define */
        /// <summary>
        /// Each failure code has the same value as FUNCTION_FAILED_MIN plus its number minus one,
        /// e.g. FUNCTION_FAILED_10 is 0x80 + 9 = 0x89.
        /// </summary>
        FUNCTION_FAILED_1               = 0x80, /* vLoadConfigFile 'BASEID:    DB_5xx_xxxxx_1001_XXXX_1_B' version '1'. */
        FUNCTION_FAILED_2               = 0x81, /* uchDBGetParameterList */
        FUNCTION_FAILED_3               = 0x82, /* uchDBGetTableContainerSize */
        FUNCTION_FAILED_4               = 0x83, /* uchClaimHandle */
        FUNCTION_FAILED_5               = 0x84, /* uchDBAPIGetInfo */
        FUNCTION_FAILED_6               = 0x85, /* uchDBGetParameterRamAddresses */
        FUNCTION_FAILED_7               = 0x86, /* uchDBGetParameterRamRdids */
        FUNCTION_FAILED_8               = 0x87, /* uchDBCalcAllParamSnbs */
        FUNCTION_FAILED_9               = 0x88, /* uchDBCalcParamRdidSnbs */
        FUNCTION_FAILED_10              = 0x89, /* vLoadMSWElement */
        FUNCTION_FAILED_11              = 0x8A, /* uchDBGetParameterTableInfo */
        FUNCTION_FAILED_12              = 0x8B, /* uchDBGetParameterTableInfo */
        FUNCTION_FAILED_13              = 0x8C, /* uchDBGetParameterTableInfo */
        FUNCTION_FAILED_14              = 0x8D, /* uchDBGetParameterTableInfo */
        FUNCTION_FAILED_15              = 0x8E, /* uchDBGetMSWParameterInfoV3 */
        FUNCTION_FAILED_16              = 0x8F, /* uchDBGetMSWParameterInfoV3 */
        FUNCTION_FAILED_17              = 0x90, /* uchDBGetMSWParameterInfoV3 */
        FUNCTION_FAILED_18              = 0x91, /* uchDBGetMSWParameterInfoV3 */
        FUNCTION_FAILED_19              = 0x92, /* uchDBGetMSWParameterInfoV3 */
        FUNCTION_FAILED_20              = 0x93, /* uchDBGetMSWParameterInfoV3 */
        /// <summary>
        /// This equals FUNCTION_FAILED_20, so a range check of MIN &lt;= code &lt;= MAX covers all
        /// twenty failure codes; a new failure code means raising this as well.
        /// </summary>
        FUNCTION_FAILED_MAX             = 0x93, /**< Helper Define */
    };
}
