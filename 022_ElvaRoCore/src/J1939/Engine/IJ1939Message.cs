/*
 * Received J1939 message: timestamp, source address, PGN, acknowledge state and optional response
 * data, with equality by its own interface.
 */
namespace ElvaRo.Core.J1939.Engine;

internal interface IJ1939Message : IEquatable<IJ1939Message>
{
  int TimeStamp { get; }

  byte SourceAddress { get; }

  int Pgn { get; }

  J1939Acknowledge AcknowledgeStatus { get; }

  IJ1939MessageData? Response { get; }
}
