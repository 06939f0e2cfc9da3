/*
 * Completion message for a Vocom2 unlock; it only passes the progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using System;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class Vocom2UnlockCompletedMessage : CompletedMessage
{
    public Vocom2UnlockCompletedMessage(IProgress progress) : base(progress)
    {
    }
}
