/*
 * Completion message for a node control-parameters operation that also carries its list of
 * results.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;

using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Node.ControlParameters;

internal class NodeControlParametersCompletedMessage : CompletedMessage
{
  public List<ControlParametersResult> Results { get; }

  public NodeControlParametersCompletedMessage(IProgress progress, List<ControlParametersResult> results)
    : base(progress)
  {
    // A null list becomes a new empty list, so Results is never null; a list that is passed in is
    // kept by reference.
    Results = results ?? [];
  }
}
