using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListParameters
{
    /// <summary>
    /// Message used when list parameter child actors are completed.
    /// </summary>
    internal class BusListParametersCompletedMessage : CompletedMessage
    {
        /// <summary>
        /// Sent once the list parameter child actors have finished.
        /// </summary>
        public BusListParametersCompletedMessage(IProgress progress) : base(progress) { }
    }
}
