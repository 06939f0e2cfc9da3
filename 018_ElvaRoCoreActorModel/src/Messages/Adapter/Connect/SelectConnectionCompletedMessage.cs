/*
 * Completion message carrying the chosen connections as a read-only list, of the same type
 * CreateBusConnectionActorsMessage takes.
 */
using System;
using System.Collections.Generic;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class SelectConnectionCompletedMessage : CompletedMessage
{
    public SelectConnectionCompletedMessage(IProgress progress, IReadOnlyList<IConnectionInformation> selectedConnections) : base(progress)
    {
        SelectedConnections = selectedConnections;
    }

    public IReadOnlyList<IConnectionInformation> SelectedConnections { get; }
}
