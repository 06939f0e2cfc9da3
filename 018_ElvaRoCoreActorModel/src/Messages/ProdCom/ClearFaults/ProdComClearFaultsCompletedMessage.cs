using System;
using Akka.Actor;
using Akka.Util;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ClearFaults;

/// <summary>
/// Completion message for clearing faults, holding only the progress object passed to
/// CompletedMessage.
/// </summary>
internal class ProdComClearFaultsCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
