/*
 * Asks for bus traffic over a given connection and names the actor that receives the replies. Both
 * arguments must be non-null, and the connection is checked first. Both are exposed as get-only
 * properties.
 */
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;

using System;

namespace ElvaRo.Core.ActorModel.Messages.Bus.TrafficRequest;

internal class BusTrafficRequestMessage : MessageBase
{
  public BusTrafficRequestMessage(IActorRef replyTo, IConnection connection)
  {
    ArgumentNullException.ThrowIfNull(connection);
    ArgumentNullException.ThrowIfNull(replyTo);
    ReplyTo = replyTo;
    Connection = connection;
  }

  public IActorRef ReplyTo { get; }

  public IConnection Connection { get; }
}
