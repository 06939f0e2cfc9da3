/*
 * Builds the log text for a received ISO 15765-2 network-layer event. Every public constructor
 * passes its values to the private one. Those without an explicit message type choose
 * RemoteDiagnostics when the AI uses an extension and Diagnostics otherwise. Only the constructor
 * without a timestamp turns the timestamp prefix off. ToString writes an optional "[t ms] "
 * prefix, then a tag chosen by the primitive, then the address info, then either the payload bytes
 * or the result.
 */
using System;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

internal class Iso157652MessageReceive
{
  private Primitive primitive;
  private MessageType messageType;
  private AI ai;
  private byte[] data;
  private UInt32 length;
  private UInt32 timestamp;
  private bool useTimestamp;
  private Result result;
  /// <summary>
  /// Fixed to true, so FormatAI uses the AI's own text and the same flag is passed to the byte
  /// formatter as its format setting.
  /// </summary>
  private static readonly bool IsHexFormat = true;

  public enum Primitive
  {
    Indication,
    Confirm,
    FFIndication,
    RxErrorIndication,
    Request
  }

  public Iso157652MessageReceive(Primitive primitive, AI ai, UInt32 timestamp)
    : this(primitive, (ai.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics), ai, null, 0x00, Result.Ok, timestamp, true)
  {
  }

  public Iso157652MessageReceive(Primitive primitive, AI ai, Result result, UInt32 timestamp)
    : this(primitive, (ai.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics), ai, null, 0x00, result, timestamp, true)
  {
  }

  /// <summary>
  /// Passes useTimestamp false, so ToString leaves out the "[t ms] " prefix for events built this
  /// way.
  /// </summary>
  public Iso157652MessageReceive(Primitive primitive, AI ai, Result result)
    : this(primitive, (ai.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics), ai, null, 0x00, result, 0, false)
  {
  }

  public Iso157652MessageReceive(Primitive primitive, AI ai, byte[] messageData, UInt32 length, UInt32 timestamp)
    : this(primitive, (ai.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics), ai, messageData, length, Result.Ok, timestamp, true)
  {
  }

  /// <summary>
  /// Unlike the other public constructors, this one takes the message type as given instead of
  /// deriving it from the AI.
  /// </summary>
  public Iso157652MessageReceive(Primitive primitive, MessageType messageType, AI ai, byte[] messageData, UInt16 length, UInt32 timestamp)
    : this(primitive, messageType, ai, messageData, length, Result.Ok, timestamp, true)
  {
  }

  private Iso157652MessageReceive(Primitive primitive, MessageType messageType, AI ai, byte[] messageData, UInt32 length, Result result, UInt32 timestamp, bool useTimestamp)
  {
    this.primitive = primitive;
    this.messageType = messageType;
    this.ai = ai;
    this.data = messageData;
    this.length = length;
    this.result = result;
    this.timestamp = timestamp;
    this.useTimestamp = useTimestamp;
  }

  /// <summary>
  /// Returns the AI's own text while IsHexFormat is set; the other branch writes SA then TA,
  /// separated by a space.
  /// </summary>
  private string FormatAI()
  {
    if (IsHexFormat)
    {
      return this.ai.ToString();
    }
    else
    {
      return string.Format("{0} {1}", this.ai.SA, this.ai.TA);
    }
  }

  /// <summary>
  /// Example: a Confirm built with timestamp 1500 gives "[1500 ms] CFM ", then the AI text, a space
  /// and the result's text. FFIndication writes only "FIF " and the AI. Request matches no branch,
  /// so its text is only the timestamp prefix, or empty when there is none.
  /// </summary>
  public override string ToString()
  {
    string ia;
    ia = "";
    if (this.useTimestamp)
    {
      ia = "[" + this.timestamp.ToString() + " ms] ";
    }

    if (this.primitive == Primitive.Indication)
    {
      ia += "IND ";
      ia += FormatAI();
      ia += " ";
      ia += ByteArrayStringFormatter.ByteArrayToFormattedString(data, IsHexFormat, false);
    }
    else if (this.primitive == Primitive.Confirm)
    {
      ia += "CFM ";
      ia += FormatAI();
      ia += " ";
      ia += this.result.ToString();
    }
    else if (this.primitive == Primitive.FFIndication)
    {
      ia += "FIF ";
      ia += FormatAI();
    }
    else if (this.primitive == Primitive.RxErrorIndication)
    {
      ia += "RxERR ";
      ia += FormatAI();
      ia += " ";
      ia += this.result.ToString();
    }

    return ia;
  }
}
