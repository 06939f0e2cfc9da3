using System;
using Akka;
using Akka.Actor;
using Akka.Util;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.Disconnect;

/// <summary>
/// Completion message for disconnecting, carrying only the progress object passed to
/// CompletedMessage.
/// </summary>
internal class ProdComDisconnectCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
