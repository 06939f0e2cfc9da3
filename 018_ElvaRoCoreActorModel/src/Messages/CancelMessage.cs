/*
 * Empty message type that carries no data and signals a cancel request.
 */
namespace ElvaRo.Core.ActorModel.Messages
{
    internal class CancelMessage : MessageBase
    {
        public CancelMessage()
        {
            
        }
    }
}
