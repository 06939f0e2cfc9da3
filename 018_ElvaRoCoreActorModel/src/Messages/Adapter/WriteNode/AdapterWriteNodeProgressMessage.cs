/*
 * Progress report for a write-node operation. It derives from the non-generic progress base and
 * keeps its IWriteNodeResult in a property of its own.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.WriteNode
{
    internal class AdapterWriteNodeProgressMessage : ProgressMessageBase
    {
        /// <summary>
        /// Only progress reaches the base; the result is held here and is not checked for null.
        /// </summary>
        public AdapterWriteNodeProgressMessage(IProgress progress, IWriteNodeResult writeNodeResult)
        : base(progress)
        {
            WriteNodeResult = writeNodeResult;
        }

        public IWriteNodeResult WriteNodeResult { get; }
    }
}
