/*
 * Progress report for a bus node write that carries an IWriteNodeResult. The result is stored
 * without a check, so it may be null, and no error is passed to the base.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;

using System;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;

internal class BusWriteNodeProgressMessage : ProgressMessageBase
{
  public BusWriteNodeProgressMessage(IProgress progress, IWriteNodeResult writeNodeResult)
    : base(progress)
  {
    WriteNodeResult = writeNodeResult;
  }

  public IWriteNodeResult WriteNodeResult { get; }
}
