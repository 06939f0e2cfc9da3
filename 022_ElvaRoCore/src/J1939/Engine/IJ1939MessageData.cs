/*
 * Response payload bytes paired with the PGN that was requested.
 */
namespace ElvaRo.Core.J1939.Engine;

internal interface IJ1939MessageData
{
  byte[] Data { get; }

  int RequestedPgn { get; }
}
