/*
 * Abstract root of every message type here; it carries no data itself.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages
{
    internal abstract class MessageBase : IMessage
    {
        protected MessageBase() { }
    }
}
