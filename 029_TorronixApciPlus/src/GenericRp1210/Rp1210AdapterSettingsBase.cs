/*
 * Holds RP1210-specific adapter options (echo of transmitted messages, pass-all filters, inclusive
 * filtering and buffer sizes) on top of the generic adapter settings, and pushes some of them to
 * an open RP1210 connection. Every value constructor funnels into the six-argument one, which
 * supplies defaults for whatever the caller leaves out. ApplySettings runs the base settings first
 * and then sends RP1210 commands, but only when the connection's carrier is an IRp1210Connection.
 * GetRp1210ConnectParameters starts the connect-parameter list that derived settings extend.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.GenericRp1210
{
  /// <summary>
  /// Base RP1210 adapter settings class.
  /// </summary>
  public abstract class Rp1210AdapterSettingsBase : AdapterSettingsBase
  {
    #pragma warning disable SA1401 // Hide base values
    /// <summary>
    /// Guarded by the base class's sync lock through the EchoOn, SetAllFiltersToPass and
    /// InclusiveFiltering properties; the constructors and ApplySettings read and write these
    /// fields directly.
    /// </summary>
    private bool setAllFiltersToPass;
    private bool inclusiveFiltering;
    private bool echoMode;
    #pragma warning restore SA1401 // Hide base values

    /// <summary>
    /// Traced through the chain, the defaults are setAllFiltersToPass false, inclusiveFiltering
    /// true, echo off and both buffer sizes 0.
    /// </summary>
    protected Rp1210AdapterSettingsBase(uint busSpeed)
      : this(busSpeed, false)
    {
    }

    /// <summary>
    /// Keeps the given buffer sizes but uses the same flag defaults as the single-argument form.
    /// </summary>
    protected Rp1210AdapterSettingsBase(
      uint busSpeed,
      int txBufSize,
      int rxBufSize)
      : this(busSpeed, false, true, false, txBufSize, rxBufSize)
    {
    }

    protected Rp1210AdapterSettingsBase(uint busSpeed, bool setAllFiltersToPass)
      : this(busSpeed, setAllFiltersToPass, true, false)
    {
    }

    protected Rp1210AdapterSettingsBase(
      uint busSpeed,
      bool setAllFiltersToPass,
      bool inclusiveFiltering,
      bool echoOn)
      : this(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn, 0, 0)
    {
    }

    protected Rp1210AdapterSettingsBase(
      uint busSpeed,
      bool setAllFiltersToPass,
      bool inclusiveFiltering,
      bool echoOn,
      int txBufSize,
      int rxBufSize)
      : base(busSpeed)
    {
      this.setAllFiltersToPass = setAllFiltersToPass;
      this.inclusiveFiltering = inclusiveFiltering;
      echoMode = echoOn;
      TxBufferSize = txBufSize;
      RxBufferSize = rxBufSize;
    }

    /// <summary>
    /// Copy constructor; it reads the other instance's fields directly, without taking that
    /// instance's lock.
    /// </summary>
    protected Rp1210AdapterSettingsBase(Rp1210AdapterSettingsBase other)
      : base(other)
    {
      setAllFiltersToPass = other.setAllFiltersToPass;
      inclusiveFiltering = other.inclusiveFiltering;
      echoMode = other.echoMode;
      TxBufferSize = other.TxBufferSize;
      RxBufferSize = other.RxBufferSize;
    }

    public override string Name => "RP1210 adapter";

    public bool EchoOn
    {
      get
      {
        using (sync.EnterScope())
        {
          return echoMode;
        }
      }
      set
      {
        using (sync.EnterScope())
        {
          echoMode = value;
        }
      }
    }

    public bool SetAllFiltersToPass
    {
      get
      {
        using (sync.EnterScope())
        {
          return setAllFiltersToPass;
        }
      }
      set
      {
        using (sync.EnterScope())
        {
          setAllFiltersToPass = value;
        }
      }
    }

    public bool InclusiveFiltering
    {
      get
      {
        using (sync.EnterScope())
        {
          return inclusiveFiltering;
        }
      }
      set
      {
        using (sync.EnterScope())
        {
          inclusiveFiltering = value;
        }
      }
    }

    public int TxBufferSize { get; set; }

    public int RxBufferSize { get; set; }

    public override void ApplySettings(IConnection connection)
    {
      base.ApplySettings(connection);

      // A carrier of any other type skips both commands below, so only the base settings are
      // applied.
      var carrier = connection.Info.Carrier as IRp1210Connection;

      if (carrier != null)
      {
        // Sends a one-byte payload, 1 for echo on and 0 for off; any nonzero return code aborts
        // ApplySettings with an exception before the filter command is tried.
        short ret = carrier.SendCommand(
          (short)Command.EchoTransmittedMessages,
          new[] { (byte)(echoMode ? 1 : 0) },
          1);
        if (ret != 0)
        {
          throw new Exception(
            string.Format("SendCommand(EchoTransmittedMessages) returned {0}", ret));
        }

        if (setAllFiltersToPass)
        {
          // Sent with an empty payload and size 0; when the flag is false, no filter command is
          // sent at all.
          ret = carrier.SendCommand((short)Command.SetAllFilterStatesToPass, new byte[] { }, 0);
          if (ret != 0)
          {
            throw new Exception(
              string.Format("SendCommand(SetAllFilterStatesToPass) returned {0}", ret));
          }
        }
      }
    }

    internal virtual List<Rp1210ConnectParameter> GetRp1210ConnectParameters(
      IProtocol protocol)
    {
      // Returns a new empty list on each call, so overrides can append to it freely.
      return new List<Rp1210ConnectParameter>(0);
    }
  }
}
