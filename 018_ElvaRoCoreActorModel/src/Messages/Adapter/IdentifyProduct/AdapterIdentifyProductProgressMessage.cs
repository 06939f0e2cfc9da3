/*
 * Progress update for product identification that may carry a node and a result, both defaulting
 * to null; the result goes to ProgressMessageBase, the node stays here and can be replaced through
 * its public setter.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.IdentifyProduct;

internal class AdapterIdentifyProductProgressMessage : ProgressMessageBase<IIdentifyProductResult>
{
    public AdapterIdentifyProductProgressMessage(IProgress progress, INode node = null, IIdentifyProductResult identifyProductResult = null) : base(progress, identifyProductResult)
    {
        Node = node;
    }

    public INode Node { get; set; }
}
