/*
 * Progress message for J1939 product identification that adds a read-only identification result
 * beside the progress held by the non-generic base.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.IdentifyProduct
{
    internal class J1939IdentifyProductProgressMessage : ProgressMessageBase
    {
        public IIdentifyProductResult Result { get; }

        public J1939IdentifyProductProgressMessage(
            IProgress progress,
            IIdentifyProductResult result)
            : base(progress)
        {
            Result = result;
        }
    }
}
