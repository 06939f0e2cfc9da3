using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

/// <summary>
///     Message containing generel response information from bus when it has completed its mission.
/// </summary>
internal class BusListFaultsCompletedMessage : CompletedMessage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListFaultsCompletedMessage" /> class.
    /// </summary>
    /// <param name="progress">
    ///     The progress.
    /// </param>
    public BusListFaultsCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
