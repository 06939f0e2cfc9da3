/*
 * Completion message for J1939 product identification that carries a protocol alongside the
 * progress given to CompletedMessage; a null protocol is rejected with ArgumentNullException,
 * though the property stays settable afterwards.
 */
using System;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;

internal class J1939BusIdentifyProductCompletedMessage : CompletedMessage
{
    #region Constructors

    public J1939BusIdentifyProductCompletedMessage(IProgress progress, IProtocol protocol)
        : base(progress)
    {
        ArgumentNullException.ThrowIfNull(protocol, nameof(protocol));
        Protocol = protocol;
    }

    #endregion

    #region Properties

    public IProtocol Protocol { get; set; }

    #endregion
}
