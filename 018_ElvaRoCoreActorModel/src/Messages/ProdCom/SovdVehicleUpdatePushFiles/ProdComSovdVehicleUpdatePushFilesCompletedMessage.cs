/*
 * Signals that pushing vehicle update files has finished and passes progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdatePushFiles;

internal class ProdComSovdVehicleUpdatePushFilesCompletedMessage : CompletedMessage
{
    public ProdComSovdVehicleUpdatePushFilesCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
