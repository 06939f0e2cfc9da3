/*
 * Progress message for J1939 product identification: the optional identification result goes to
 * the generic progress base as its value, while the required protocol is kept here after a null
 * check that throws ArgumentNullException.
 */
using System;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.IdentifyProduct;

internal class J1939BusIdentifyProductProgressMessage : ProgressMessageBase<IIdentifyProductResult>
{
    #region Constructors

    public J1939BusIdentifyProductProgressMessage(IProgress progress, IProtocol protocol, IIdentifyProductResult? identifyProductResult = null)
        : base(progress, identifyProductResult)
    {
        ArgumentNullException.ThrowIfNull(protocol, nameof(protocol));
        Protocol = protocol;
    }

    #endregion

    #region Properties

    public IProtocol Protocol { get; set; }

    #endregion
}
