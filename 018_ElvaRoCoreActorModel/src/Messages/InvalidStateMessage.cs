/*
 * Message that reports that a source message arrived while the receiver was in a state that cannot
 * handle it. It carries the state name and a text explaining why.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages
{
    internal class InvalidStateMessage : MessageBase
    {
        public InvalidStateMessage(IMessage sourceMessage, string state, string message)
        {
            // An empty or whitespace state or message is rejected with ArgumentNullException, the
            // same as null. The source message is not checked and may be null.
            if (string.IsNullOrWhiteSpace(state))
            {
                throw new ArgumentNullException(nameof(state));
            }

            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException(nameof(message));
            }

            SourceMessage = sourceMessage;
            State = state;
            Message = message;
        }

        public IMessage SourceMessage { get; }

        public string State { get; }

        public string Message { get; }

        public override string ToString()
        {
            return $"{nameof(InvalidStateMessage)} {{ State = '{State}', Message = '{Message}', SourceMessageType = '{SourceMessage?.GetType().Name}' }}";
        }
    }
}
