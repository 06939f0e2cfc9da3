/*
 * Routes each received message to the handler registered for its client ID; one lock serializes
 * registration, removal and delivery.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    /// <summary>
    /// A very simple dispatcher looking at the client ID and nothing else.
    /// </summary>
	class MessageDispatcher : IMessageDispatcher
    {
        private readonly System.Threading.Lock syncObject = new System.Threading.Lock();
        private readonly Dictionary<int, ClientHandler> clientHandlers = new Dictionary<int, ClientHandler>();

        public void PutReceivedMessge(Rp1210Message message)
        {
            using System.Threading.Lock.Scope scope = syncObject.EnterScope();
            // A message whose client ID has no registered handler is dropped without notice.
            if (clientHandlers.TryGetValue(message.ClientId, out ClientHandler clientHandler))
            {
                // The handler runs while the lock is held, so Register and Remove block until it
                // returns.
                clientHandler.ReceiveMessage(message);
            }
        }

        public void Register(ClientHandler clientHandler)
        {
            using System.Threading.Lock.Scope scope = syncObject.EnterScope();
            // Dictionary.Add throws ArgumentException if this client ID is already registered.
            clientHandlers.Add(clientHandler.ClientId, clientHandler);
        }

        public void Remove(int clientId)
        {
            using System.Threading.Lock.Scope scope = syncObject.EnterScope();
            clientHandlers.Remove(clientId);
        }
    }
}
