/*
 * Write-node request carrying the input and partner id; RequestMessageBase rejects a null
 * observer, while the other two values are stored as given.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.WriteNode
{
    internal class WriteNodeMessage : RequestMessageBase<IWriteNodeResult>
    {
        public WriteNodeMessage(IObserver<IWriteNodeResult> observer, IWriteNodeInput writeNodeInput, string partnerId)
            : base(observer)
        {
            WriteNodeInput = writeNodeInput;
            PartnerId = partnerId;
        }

        public IWriteNodeInput WriteNodeInput { get; }

        public string PartnerId { get; }
    }
}
