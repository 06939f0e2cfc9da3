/*
 * Progress report for node routine execution, typed on IExecuteRoutineResult. Its overloads pass
 * ProgressMessageBase progress alone, progress with a result, or progress with an error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;

internal class NodeExecuteRoutineProgressMessage : ProgressMessageBase<IExecuteRoutineResult>
{
  public NodeExecuteRoutineProgressMessage(IProgress progress)
    : base(progress)
  { }

  public NodeExecuteRoutineProgressMessage(IProgress progress, IExecuteRoutineResult value)
    : base(progress, value)
  { }

  public NodeExecuteRoutineProgressMessage(IProgress progress, ExceptionBase error)
    : base(progress, error)
  { }
}
