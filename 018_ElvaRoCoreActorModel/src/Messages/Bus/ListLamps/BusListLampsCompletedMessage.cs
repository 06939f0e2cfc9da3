using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListLamps;

/// <summary>
///     Message containing generel response information from bus when it has completed its mission.
/// </summary>
internal class BusListLampsCompletedMessage : CompletedMessage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="BusListLampsCompletedMessage" /> class.
    /// </summary>
    /// <param name="progress">Indication the progress context.</param>
    public BusListLampsCompletedMessage(IProgress progress)
        : base(progress)
    {
    }
}
