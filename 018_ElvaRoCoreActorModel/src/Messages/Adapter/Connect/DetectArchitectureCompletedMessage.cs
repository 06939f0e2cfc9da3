/*
 * Completion message carrying a read-only list of connection informations, of the same type
 * SelectConnectionMessage takes as its candidates.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class DetectArchitectureCompletedMessage : CompletedMessage
{
    public DetectArchitectureCompletedMessage(IProgress progress, IReadOnlyList<IConnectionInformation> connectionInformations) : base(progress)
    {
        ConnectionInformations = connectionInformations;
    }

    public IReadOnlyList<IConnectionInformation> ConnectionInformations { get; }
}
