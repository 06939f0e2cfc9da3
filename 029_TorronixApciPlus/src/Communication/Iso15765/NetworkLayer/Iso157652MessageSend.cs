/*
 * Builds the "REQ" log line for an outgoing ISO 15765-2 request from its AI and payload bytes. The
 * copy constructor can cut a payload down to its first two bytes, and ToString passes the same
 * truncate flag on to LogFilter.Filter.
 */
using System.Linq;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

internal class Iso157652MessageSend : ILogTraffic
{
  private static readonly bool IsHexFormat = true;
  private readonly bool truncate;
  private AI ai;
  private byte[] data;

  public Iso157652MessageSend(AI ai, byte[] messageData)
  {
    this.ai = ai;
    this.data = messageData;
  }

  internal Iso157652MessageSend(Iso157652MessageSend message, bool truncate)
  {
    this.truncate = truncate;
    this.ai = message.ai;

    // Cuts only when truncation is requested, the payload is longer than two bytes and it starts
    // with 0x36. For example, {0x36, 0x01, 0xAA} becomes {0x36, 0x01}, while a two-byte payload is
    // kept whole.
    if (this.truncate && (message.data.Length > 2 && message.data[0] == 0x36))
    {
      this.data = message.data.Take(2).ToArray();
    }
    else
    {
      this.data = message.data;
    }
  }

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

  public override string ToString()
  {
    string ia;
    ia = "";

    ia += "REQ ";
    ia += FormatAI();
    ia += " ";
    ia += LogFilter.Filter(this.truncate, data, IsHexFormat, false);

    return ia;
  }
}
