/*
 * Maps between ISO 15765 address information (AI) and CAN identifiers plus leading data bytes,
 * chosen by message type. Two dictionaries each hold one address format per MessageType: one for
 * ordinary traffic and one for periodic traffic. Each Try method looks up the format for a type
 * and hands the actual encoding or decoding to it. The internal constructor fills both tables
 * through ResetToDefaultIso157652, and the copy constructor clones every entry. The properties
 * expose the per-type formats and their address filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

public class Iso15765AddressConverter : IIso15765AddressConverter, ICloneable
{
  public override Boolean Equals(Object obj)
  {
    var otherToCheck = obj as Iso15765AddressConverter;
    if (otherToCheck == null)
    {
      return false;
    }
    return this.Equals(otherToCheck);
  }

  /// <summary>
  /// Two converters are equal when both tables have the same keys and each pair of entries is
  /// either both null or equal by the format's own Equals; insertion order plays no part.
  /// </summary>
  public Boolean Equals(Iso15765AddressConverter other)
  {
    if (this.addressFormats.Count != other.addressFormats.Count)
    {
      return false;
    }

    if (this.periodicAddressFormats.Count != other.periodicAddressFormats.Count)
    {
      return false;
    }

    foreach (var entry in this.addressFormats)
    {
      IIso15765AddressFormat otherAddressFormat;
      if (!other.addressFormats.TryGetValue(entry.Key, out otherAddressFormat))
      {
        return false;
      }

      if ((otherAddressFormat == null && entry.Value != null)
        || (otherAddressFormat != null && !otherAddressFormat.Equals(entry.Value)))
      {
        return false;
      }
    }

    foreach (var entry in this.periodicAddressFormats)
    {
      IIso15765AddressFormat otherPeriodicAddressFormat;
      if (!other.periodicAddressFormats.TryGetValue(entry.Key, out otherPeriodicAddressFormat))
      {
        return false;
      }

      if ((otherPeriodicAddressFormat == null && entry.Value != null)
        || (otherPeriodicAddressFormat != null && !otherPeriodicAddressFormat.Equals(entry.Value)))
      {
        return false;
      }
    }

    return true;
  }

  public override int GetHashCode()
  {
    return this.addressFormats.GetHashCode() ^ this.periodicAddressFormats.GetHashCode();
  }

  /// <summary>
  /// Creates one shared converter on first access and returns that same object on every later
  /// access.
  /// </summary>
  public static Iso15765AddressConverter Default
  {
    get
    {
      return instance ?? (instance = new Iso15765AddressConverter());
    }
  }

  internal Iso15765AddressConverter()
  {
    this.addressFormats = new Dictionary<MessageType, IIso15765AddressFormat>();
    this.periodicAddressFormats = new Dictionary<MessageType, IIso15765AddressFormat>();

    this.ResetToDefaultIso157652();
  }

  internal Iso15765AddressConverter(Iso15765AddressConverter other)
  {
    this.addressFormats = new Dictionary<MessageType, IIso15765AddressFormat>();
    foreach (var kv in other.addressFormats)
    {
      // Entries are cloned rather than shared, so changing a format in the copy leaves the source
      // untouched; a null entry stays null.
      this.addressFormats.Add(kv.Key, (IIso15765AddressFormat)kv.Value?.Clone());
    }

    this.periodicAddressFormats = new Dictionary<MessageType, IIso15765AddressFormat>();
    foreach (var kv in other.periodicAddressFormats)
    {
      this.periodicAddressFormats.Add(kv.Key, (IIso15765AddressFormat)kv.Value?.Clone());
    }
  }

  /// <summary>
  /// Overwrites the four entries rather than clearing the tables, so any other keys survive.
  /// Periodic remote diagnostics gets no format and is set to null.
  /// </summary>
  public void ResetToDefaultIso157652()
  {
    this.addressFormats[MessageType.Diagnostics] = new Iso15765NormalFixedAddressFormat();
    this.addressFormats[MessageType.RemoteDiagnostics] = new Iso15765MixedExtendedCanAddressFormat();
    this.periodicAddressFormats[MessageType.Diagnostics] = new Iso15765PeriodicNormalFixedAddressFormat();
    this.periodicAddressFormats[MessageType.RemoteDiagnostics] = null;
  }

  public Boolean TryGetCanIdFromAI(MessageType messageType, AI ai, out Identifier canId, out byte[] canData)
  {
    IIso15765AddressFormat addressFormat;
    if (this.addressFormats.TryGetValue(messageType, out addressFormat))
    {
      return addressFormat.TryGetCanId(ai, out canId, out canData);
    }
    canId = new Identifier();
    canData = null;
    return false;
  }

  /// <summary>
  /// Only Diagnostics is ever looked up here. Any other message type fails with an empty identifier
  /// and null data, whatever the periodic table holds.
  /// </summary>
  public Boolean TryGetPeriodicCanIdFromAI(MessageType messageType, AI ai, out Identifier canId, out byte[] canData)
  {
    IIso15765AddressFormat periodicAddressFormat;
    if (messageType == MessageType.Diagnostics &&
        this.periodicAddressFormats.TryGetValue(messageType, out periodicAddressFormat))
    {
      return periodicAddressFormat.TryGetCanId(ai, out canId, out canData);
    }
    canId = new Identifier();
    canData = null;
    return false;
  }

  /// <summary>
  /// Tries the Diagnostics format first and, only if it rejects the frame, the RemoteDiagnostics
  /// format, whose answer is returned. A frame that both formats would accept therefore decodes as
  /// Diagnostics.
  /// </summary>
  public Boolean TryGetAIFromCanId(Identifier canId, byte[] canData, out AI ai)
  {
    IIso15765AddressFormat addressFormat;
    if (this.addressFormats.TryGetValue(MessageType.Diagnostics, out addressFormat))
    {
      if (addressFormat.TryGetAI(canId, canData, out ai))
      {
        return true;
      }
    }

    IIso15765AddressFormat remoteAddressFormat;
    if (this.addressFormats.TryGetValue(MessageType.RemoteDiagnostics, out remoteAddressFormat))
    {
      return remoteAddressFormat.TryGetAI(canId, canData, out ai);
    }

    ai = new AI();
    return false;
  }

  /// <summary>
  /// Only the periodic Diagnostics format is consulted; on failure ai is reset to a new AI.
  /// </summary>
  public Boolean TryGetPeriodicAIFromCanId(Identifier canId, byte[] canData, out AI ai)
  {
    IIso15765AddressFormat addressFormat;
    if (this.periodicAddressFormats.TryGetValue(MessageType.Diagnostics, out addressFormat))
    {
      if (addressFormat.TryGetAI(canId, canData, out ai))
      {
        return true;
      }
    }
    ai = new AI();
    return false;
  }

  /// <summary>
  /// The filter comes from the current Diagnostics format; the next property does the same for
  /// RemoteDiagnostics.
  /// </summary>
  public Iso15765AddressFilter Iso15765AdressFilter
  {
    get { return this.DiagnosticMessageAddressFormat.Iso15765AddressFilter; }
  }

  public Iso15765AddressFilter RemoteIso15765AdressFilter
  {
    get { return this.RemoteDiagnosticMessageAddressFormat.Iso15765AddressFilter; }
  }

  public IIso15765AddressFormat DiagnosticMessageAddressFormat
  {
    get { return this.addressFormats[MessageType.Diagnostics]; }
    // Assigning null stores no null; it restores the default normal fixed format, so the getter
    // keeps returning a format.
    set
    {
      if (value != null)
      {
        this.addressFormats[MessageType.Diagnostics] = value;
      }
      else
      {
        this.addressFormats[MessageType.Diagnostics] = new Iso15765NormalFixedAddressFormat();
      }
    }
  }

  public IIso15765AddressFormat RemoteDiagnosticMessageAddressFormat
  {
    get { return this.addressFormats[MessageType.RemoteDiagnostics]; }
    // Assigning null restores the default mixed format.
    set
    {
      if (value != null)
      {
        this.addressFormats[MessageType.RemoteDiagnostics] = value;
      }
      else
      {
        this.addressFormats[MessageType.RemoteDiagnostics] = new Iso15765MixedExtendedCanAddressFormat();
      }
    }
  }

  public IIso15765AddressFormat PeriodicDiagnosticMessageAddressFormat
  {
    get { return this.periodicAddressFormats[MessageType.Diagnostics]; }
    // Assigning null restores the default periodic normal fixed format.
    set
    {
      if (value != null)
      {
        this.periodicAddressFormats[MessageType.Diagnostics] = value;
      }
      else
      {
        this.periodicAddressFormats[MessageType.Diagnostics] = new Iso15765PeriodicNormalFixedAddressFormat();
      }
    }
  }

  public IIso15765AddressFormat PeriodicRemoteDiagnosticMessageAddressFormat
  {
    get { return this.periodicAddressFormats[MessageType.RemoteDiagnostics]; }
    // Unlike the other three setters, this one stores null as is, which matches the value set by
    // ResetToDefaultIso157652.
    set
    {
      if (value != null)
      {
        this.periodicAddressFormats[MessageType.RemoteDiagnostics] = value;
      }
      else
      {
        this.periodicAddressFormats[MessageType.RemoteDiagnostics] = null;
      }
    }
  }

  public Object Clone()
  {
    return new Iso15765AddressConverter(this);
  }

  /// <summary>
  /// Describes only the Diagnostics format, or returns empty text if that format is null.
  /// </summary>
  public override string ToString()
  {
    if (this.DiagnosticMessageAddressFormat != null)
    {
      return this.DiagnosticMessageAddressFormat.ToString();
    }
    return "";
  }

  private static Iso15765AddressConverter instance;
  /// <summary>
  /// Keyed by MessageType. Each constructor creates the table once; afterwards its entries are
  /// changed but the table itself is never replaced.
  /// </summary>
  private readonly IDictionary<MessageType, IIso15765AddressFormat> addressFormats;
  private readonly IDictionary<MessageType, IIso15765AddressFormat> periodicAddressFormats;
}
