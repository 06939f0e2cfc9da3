/*
 * Marks the end of a parameter-monitoring operation and passes only its progress object to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorParameters;

internal class ProdComMonitorParametersCompletedMessage : CompletedMessage
{
    public ProdComMonitorParametersCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
