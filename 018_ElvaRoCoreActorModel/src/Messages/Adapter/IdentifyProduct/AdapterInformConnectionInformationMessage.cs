/*
 * Carries a list of connection informations with no reply target; the property has a public
 * setter, so any holder of the message can replace the list after construction.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.IdentifyProduct;

internal class AdapterInformConnectionInformationMessage : MessageBase
{
    public AdapterInformConnectionInformationMessage(IReadOnlyList<IConnectionInformation> connectionInformation)
    {
        ConnectionInformation = connectionInformation;
    }

    public IReadOnlyList<IConnectionInformation> ConnectionInformation { get; set; }
}
