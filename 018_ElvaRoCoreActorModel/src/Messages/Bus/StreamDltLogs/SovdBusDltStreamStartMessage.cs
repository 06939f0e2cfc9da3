/*
 * Carries an SOVD connection and its connection information as one immutable message. The
 * constructor throws ArgumentNullException if either argument is null, so receivers can read both
 * properties without checking for null.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.StreamDltLogs;

using System;

internal class SovdBusDltStreamStartMessage : MessageBase
{
  public SovdBusDltStreamStartMessage(ISovdConnection connection, ISovdConnectionInformation connectionInformation)
  {
    ArgumentNullException.ThrowIfNull(connection);
    ArgumentNullException.ThrowIfNull(connectionInformation);
    Connection = connection;
    ConnectionInformation = connectionInformation;
  }

  public ISovdConnection Connection { get; }

  public ISovdConnectionInformation ConnectionInformation { get; }
}
