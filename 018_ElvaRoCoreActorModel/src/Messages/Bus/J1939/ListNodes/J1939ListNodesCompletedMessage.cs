/*
 * Completion message for a J1939 node listing, holding only the progress passed to
 * CompletedMessage.
 */
using System;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListNodes;

internal class J1939ListNodesCompletedMessage : CompletedMessage
{
    #region Constructors

    public J1939ListNodesCompletedMessage(IProgress progress)
        : base(progress)
    {
    }

    #endregion
}
