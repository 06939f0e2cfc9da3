/*
 * Formats payload bytes for logging and, when asked, shortens a payload that the marker byte flags
 * as a transfer to its leading bytes.
 */
using System.Linq;
using Torronix.ApciPlus;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Logging;

internal static class LogFilter
{
  internal static string Filter(bool disableDataTransferLogging, byte[] data, bool isHexData, bool isRawDoip)
  {
    if (!isRawDoip)
    {
      // Only the first two bytes are formatted. Data shorter than two bytes is formatted in full.
      if (disableDataTransferLogging &&
          data.Length > 1 &&
          data[0] == 0x36)
      {
        return FormatDataArray([data[0], data[1]], isHexData);
      }
    }
    else
    {
      // In raw form the marker sits at index 12, so the first 14 bytes are kept, up to and
      // including the byte after it.
      if (disableDataTransferLogging &&
          data.Length > 13 &&
          data[12] == 0x36)
      {
        return FormatDataArray(data.Take(14).ToArray(), isHexData);
      }
    }
    return ByteArrayStringFormatter.ByteArrayToFormattedString(data, isHexData, false);
  }

  private static string FormatDataArray(byte[] data, bool isHexData)
  {
    return ByteArrayStringFormatter.ByteArrayToFormattedString(data, isHexData, true);
  }
}
