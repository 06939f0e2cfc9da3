/*
 * Progress update for a Vocom2 unlock; it only passes the progress to ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using System;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class Vocom2UnlockProgressMessage : ProgressMessageBase
{
    public Vocom2UnlockProgressMessage(IProgress progress) : base(progress)
    {
    }
}
