/*
 * Specialises the RP1210 settings for RP1210B adapters. It builds the Baud, Channel and
 * PinSelection connect parameters for the J1587, J1939, ISO 15765 and CAN/CAN FD protocols. It
 * changes bus speed by sending an RP1210 set-baud command when it can. ChangeAdapterSpeed tries
 * TrySendSetBaudCommand first and falls back to the base speed change whenever that returns false.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.GenericRp1210
{
  /// <summary>
  /// RP1210B adapter settings class.
  /// </summary>
  public abstract class Rp1210BAdapterSettings : Rp1210AdapterSettingsBase
  {
    protected Rp1210BAdapterSettings(uint busSpeed)
      : base(busSpeed)
    {
    }

    protected Rp1210BAdapterSettings(uint busSpeed, int txBufSize, int rxBufSize)
      : base(busSpeed, txBufSize, rxBufSize)
    {
    }

    protected Rp1210BAdapterSettings(uint busSpeed, bool setAllFiltersToPass)
      : base(busSpeed, setAllFiltersToPass)
    {
    }

    protected Rp1210BAdapterSettings(
      uint busSpeed,
      bool setAllFiltersToPass,
      bool inclusiveFiltering,
      bool echoOn)
      : this(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn, 0, 0)
    {
    }

    protected Rp1210BAdapterSettings(
      uint busSpeed,
      bool setAllFiltersToPass,
      bool inclusiveFiltering,
      bool echoOn,
      int txBufSize,
      int rxBufSize)
      : base(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn, txBufSize, rxBufSize)
    {
    }

    protected Rp1210BAdapterSettings(Rp1210BAdapterSettings other)
      : base(other)
    {
    }

    internal override List<Rp1210ConnectParameter> GetRp1210ConnectParameters(IProtocol protocol)
    {
      // Starts from the base list and appends to it; for any other protocol, such as IO or
      // Ethernet, the base list is returned unchanged.
      var ret = base.GetRp1210ConnectParameters(protocol);

      if (protocol == SaeJ1587.Protocol ||
        protocol == SaeJ1939.Protocol ||
        protocol == Iso15765NetworkLayer.Protocol ||
        protocol == Iso11898DataLinkLayer.Protocol ||
        protocol == Iso11898FdDataLinkLayer.Protocol)
      {
        // Parameters are added in the fixed order Baud, Channel, PinSelection, and the connect
        // string keeps that order; for example, speed 500000 with channel 1 gives Baud=500000
        // followed by Channel=1.
        ret.Add(new Rp1210ConnectParameter("Baud", BusSpeed.ToString()));
        if (Channel != null)
        {
          ret.Add(new Rp1210ConnectParameter("Channel", Channel.Value.ToString()));
        }
        if (!string.IsNullOrEmpty(PinSelection))
        {
          ret.Add(new Rp1210ConnectParameter("PinSelection", PinSelection!));
        }
      }

      return ret;
    }

    internal override void ChangeAdapterSpeed(IConnection connection)
    {
      // A false result covers a non-RP1210 carrier, an unsupported protocol, an unlisted speed and
      // a rejected command, so each of those cases ends in the base method.
      if (!TrySendSetBaudCommand(connection))
      {
        base.ChangeAdapterSpeed(connection);
      }
    }

    private bool TrySendSetBaudCommand(IConnection connection)
    {
      var rp1210Connection = connection.Info.Carrier as IRp1210Connection;
      if (rp1210Connection == null)
      {
        return false;
      }

      // J1708 baud is the default command and is kept for the SaeJ1587 branch; only the ISO 15765
      // branch replaces it.
      var command = Command.SetJ1708Baud;
      byte speed;
      // For example, an ISO 15765 connection requesting 500000 picks code 6 and SetIso15765Baud,
      // so the payload sent is [0, 6]; a request of 125000 matches no case and returns false
      // without sending anything.
      if (connection.Protocol is Iso15765NetworkLayer)
      {
        switch (requestedBusSpeed)
        {
          case 250000:
            speed = 5;
            break;
          case 500000:
            speed = 6;
            break;
          case 1000000:
            speed = 7;
            break;
          default:
            return false;
        }
        command = Command.SetIso15765Baud;
      }
      else if (connection.Protocol is SaeJ1587)
      {
        switch (requestedBusSpeed)
        {
          case 9600:
            speed = 0;
            break;
          case 19200:
            speed = 1;
            break;
          case 38400:
            speed = 2;
            break;
          case 57600:
            speed = 3;
            break;
          case 115200:
            speed = 4;
            break;
          case 14400:
            speed = 5;
            break;
          default:
            return false;
        }
      }
      else
      {
        // Other protocols, including J1939 and plain CAN, never get a set-baud command here.
        return false;
      }

      var ret = rp1210Connection.SendCommand((short)command, [0, speed], 2);
      // Return codes above 127 count as failure and lead to the base fallback; 127 and below,
      // including 0, count as success.
      if (ret > 127)
      {
        return false;
      }

      return true;
    }
  }
}
