/*
 * Named compile-time constants for J1939 traffic: filter flags, message priorities, source and
 * destination addresses, parameter group numbers, suspect parameter numbers and transport-protocol
 * control bytes.
 */
namespace ElvaRo.Core.J1939.Engine;

public static class J1939Definitions
{
  public const byte FilterInclusive = 0;
  public const byte FilterExclusive = 1;
  /// <summary>
  /// The four FilterJ1939 values are distinct bits that combine with OR; for example Pgn together
  /// with Source gives 1 | 4 = 5. FilterInclusive and FilterExclusive form a separate choice and
  /// reuse the values 0 and 1.
  /// </summary>
  public const byte FilterJ1939Pgn = 1;
  public const byte FilterJ1939Priority = 2;
  public const byte FilterJ1939Source = 4;
  public const byte FilterJ1939Destination = 8;
  public const byte CmDefaultPrio = 7;
  public const byte DmDefaultPrio = 6;
  public const byte DaGlobalAddress = 255;
  public const byte SaDiagnosticTool1 = 249;
  public const byte SaDiagnosticTool2 = 250;
  public const int PgnTpcm = 60416;
  public const int PgnTpdt = 60160;
  public const int PgnDm1 = 65226;
  public const int PgnDm2 = 65227;
  public const int PgnDm3 = 65228;
  public const int PgnDm4 = 65229;
  public const int PgnDm5 = 65230;
  public const int PgnDm6 = 65231;
  public const int PgnDm11 = 65235;
  public const int PgnDm12 = 65236;
  public const int PgnDm13 = 57088;
  public const int PgnDm19 = 54016;
  public const int PgnDm21 = 49408;
  public const int PgnDm22 = 49920;
  public const int PgnDm23 = 64949;
  public const int PgnDm26 = 64952;
  public const int PgnDm27 = 64898;
  public const int PgnDm28 = 64896;
  public const int PgnDm29 = 40448;
  public const int PgnReq = 59904;
  public const int PgnAck = 59392;
  public const int PgnAddressClaimed = 60928;
  public const int PgnSoftwareId = 65242;
  public const int PgnEcuId = 64965;
  public const int PgnComponentIdentification = 65259;
  public const int PgnVin = 65260;
  /// <summary>
  /// PgnMake and PgnComponentIdentification hold the same value, 65259, so a comparison against one
  /// also matches the other.
  /// </summary>
  public const int PgnMake = 65259;
  public const int PgnCabMessage = 64980;
  public const int SpnAccessoryPower = 3996;
  public const int SpnKeyDetected = 10144;
  public const int SpnIgnitionPower = 10145;
  public const int SpnStartPower = 10146;
  public const int SpnDelayedBatteryOff = 10147;
  public const int PgnDirectLampControlCommand1 = 64775;
  public const byte ControlByteRts = 16;
  public const byte ControlByteCts = 17;
  public const byte ControlByteEndOfMsgAck = 19;
  public const byte ControlByteConnAbort = 255;
  public const byte ControlByteBam = 32;
  /// <summary>
  /// AllNodes is -1, below the byte range used by the address constants, so it cannot equal a real
  /// address value.
  /// </summary>
  public const int AllNodes = -1;
  public const int DefaultBlockTimeout = 100;
}
