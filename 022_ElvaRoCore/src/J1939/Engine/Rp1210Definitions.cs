/*
 * Numeric constants for RP1210 adapter calls, in four groups: command codes, an enum view of those
 * codes, echo settings and error codes. Command holds the raw short values and CommandType repeats
 * each one, so a code can be cast between the two without a lookup. A new command has to be added
 * to both Command and CommandType. Error keeps DLL loading codes apart from the API return codes.
 */
namespace ElvaRo.Core.J1939.Engine;

internal static class Rp1210Definitions
{
  /// <summary>
  /// RP 1210 Command codes
  /// </summary>
  internal static class Command
  {
    public const short ResetDevice = 0x00;
    public const short SetAllFilterStatesToPass = 0x03;
    public const short SetMessageFilteringForJ1939 = 0x04;
    public const short SetMessageFilteringForCan = 0x05;
    public const short SetMessageFilteringForJ1708 = 0x07;
    public const short GenericDriverCommand = 0x0E;
    public const short SetJ1708Mode = 0x0F;
    public const short SetEchoTransmittedMessages = 0x10;
    public const short SetAllFilterStatesToDiscard = 0x11;
    public const short SetMessageReceive = 0x12;
    public const short ProtectJ1939Address = 0x13;
    public const short SetBroadcastListForJ1708 = 0x14;
    public const short SetBroadcastListForCan = 0x15;
    public const short SetBroadcastListForJ1939 = 0x16;
    /// <summary>
    /// 0xD7 is 215, well above the other single-byte codes but still within one byte.
    /// </summary>
    public const short SetBlockingTimeout = 0xD7;
    /// <summary>
    /// 0x0131 is 305, the only command code above one byte, and it still fits in a short.
    /// </summary>
    public const short SetJ1708Baud = 0x0131;
    /// <summary>
    /// The J1708, J1939 and CAN filter type commands take the consecutive codes 0x18, 0x19 and
    /// 0x1A.
    /// </summary>
    public const short SetJ1708FilterType = 0x18;
    public const short SetJ1939FilterType = 0x19;
    public const short SetCanFilterType = 0x1A;
    public const short FlushTxRxBuffers = 0x27;
  }

  /// <summary>
  /// Each member is assigned from the matching Command constant, so the enum's values cannot drift
  /// from the constants, and the underlying short keeps the casts exact.
  /// </summary>
  internal enum CommandType : short
  {
    ResetDevice = Command.ResetDevice,
    SetAllFilterStatesToPass = Command.SetAllFilterStatesToPass,
    SetMessageFilteringForJ1939 = Command.SetMessageFilteringForJ1939,
    SetMessageFilteringForCan = Command.SetMessageFilteringForCan,
    SetMessageFilteringForJ1708 = Command.SetMessageFilteringForJ1708,
    GenericDriverCommand = Command.GenericDriverCommand,
    SetJ1708Mode = Command.SetJ1708Mode,
    SetEchoTransmittedMessages = Command.SetEchoTransmittedMessages,
    SetAllFilterStatesToDiscard = Command.SetAllFilterStatesToDiscard,
    SetMessageReceive = Command.SetMessageReceive,
    ProtectJ1939Address = Command.ProtectJ1939Address,
    SetBroadcastListForJ1708 = Command.SetBroadcastListForJ1708,
    SetBroadcastListForCan = Command.SetBroadcastListForCan,
    SetBroadcastListForJ1939 = Command.SetBroadcastListForJ1939,
    SetBlockingTimeout = Command.SetBlockingTimeout,
    SetJ1708Baud = Command.SetJ1708Baud,
    SetJ1708FilterType = Command.SetJ1708FilterType,
    SetJ1939FilterType = Command.SetJ1939FilterType,
    SetCanFilterType = Command.SetCanFilterType,
    FlushTxRxBuffers = Command.FlushTxRxBuffers,
  }

  internal static class EchoMode
  {
    /// <summary>
    /// Echo setting values, with 1 for on and 0 for off.
    /// </summary>
    public const short On = 1;
    public const short Off = 0;
  }

  internal static class Error
  {
    // Error type for GetErrorMsg
    public const int ErrorType = 4000;

    // DLL error constants
    public const int ErrLoadingDll = 1;
    public const int ErrEolNotAvailable = 2;

    /// <summary>
    /// ErrMin 128 and ErrMax 192 bound the API error range; every named code below runs from 128 to
    /// 162 and lies inside it, while NoErrors at 0 lies outside.
    /// </summary>
    public const short ErrMin = 128;
    public const short ErrMax = 192;

    public const short NoErrors = 0;
    /// <summary>
    /// DllNotInitialized equals ErrMin, so the lowest named error sits exactly on the lower bound.
    /// </summary>
    public const short DllNotInitialized = 128;
    public const short InvalidClientId = 129;
    public const short ClientAlreadyConnected = 130;
    public const short ClientAreaFull = 131;
    public const short FreeMemory = 132;
    public const short NotEnoughMemory = 133;
    public const short InvalidDevice = 134;
    public const short DeviceInUse = 135;
    public const short InvalidProtocol = 136;
    public const short TxQueueFull = 137;
    public const short TxQueueCorrupt = 138;
    public const short RxQueueFull = 139;
    public const short RxQueueCorrupt = 140;
    public const short MessageTooLong = 141;
    public const short HardwareNotResponding = 142;
    public const short CommandNotSupported = 143;
    public const short InvalidCommand = 144;
    public const short TxMessageStatus = 145;
    public const short AddressNotAvailable = 146;
    public const short CannotSetPriority = 147;
    public const short ClientDisconnected = 148;
    public const short ConnectNotAllowed = 149;
    public const short ChangeModeFailed = 150;
    public const short BusOff = 151;
    public const short CouldNotTxAddressClaimed = 152;
    public const short AddressLost = 153;
    public const short CodeNotFound = 154;
    public const short BlockNotAllowed = 155;
    public const short MultipleClientsConnected = 156;
    public const short AddressNeverClaimed = 157;
    public const short WindowHandleRequired = 158;
    public const short MessageNotSent = 159;
    public const short MaxNotifyExceeded = 160;
    public const short MaxFiltersExceeded = 161;
    /// <summary>
    /// HardwareStatusChange at 162 is the highest named code, which leaves 163 to 192 unnamed
    /// within the range.
    /// </summary>
    public const short HardwareStatusChange = 162;
  }
}
