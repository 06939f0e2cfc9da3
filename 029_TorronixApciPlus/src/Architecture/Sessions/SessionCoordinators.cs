/*
 * Keeps one SessionCoordinator per connection, created on first lookup and dropped when the
 * connection raises Closed. All access locks on the dictionary itself, which is also exposed as
 * SyncObject so callers can hold the same lock across several calls.
 */
using System.Collections;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Architecture.Sessions;

internal class SessionCoordinators(CreateSessionDelegate createSession) : ISessionCoordinators, IDisposable, IEnumerable<SessionCoordinator>
{
    private readonly Dictionary<IConnection, SessionCoordinator> collections = [];

    ISessionCoordinator ISessionCoordinators.this[IConnection key] => this[key];

    /// <summary>
    /// The Closed handler is attached only when an entry is created, so each connection is
    /// subscribed once per entry.
    /// </summary>
    public SessionCoordinator this[IConnection key]
    {
        get
        {
            lock (SyncObject)
            {
                if (!collections.TryGetValue(key, out var value))
                {
                    key.Closed += KeyClosed;
                    value = new SessionCoordinator(createSession, key);
                    collections.Add(key, value);
                }

                return value;
            }
        }
    }

    /// <summary>
    /// Removes the entry without disposing its coordinator.
    /// </summary>
    private void KeyClosed(IConnection connection)
    {
        lock (SyncObject)
        {
            collections.Remove(connection);
        }
    }

    public object SyncObject => collections;

    /// <summary>
    /// Disposes the coordinator and removes it; an unknown key is ignored.
    /// </summary>
    public void Dispose(IConnection key)
    {
        lock (SyncObject)
        {
            if (collections.TryGetValue(key, out var value))
            {
                ((IDisposable)value).Dispose();
                collections.Remove(key);
            }
        }
    }

    public void Dispose()
    {
        lock (SyncObject)
        {
            foreach (IDisposable value in collections.Values)
            {
                value.Dispose();
            }

            collections.Clear();
        }
    }

    /// <summary>
    /// The lock covers only getting the enumerator, not the iteration that follows.
    /// </summary>
    public IEnumerator<SessionCoordinator> GetEnumerator()
    {
        lock (SyncObject)
        {
            return collections.Values.GetEnumerator();
        }
    }

    IEnumerator<ISessionCoordinator> IEnumerable<ISessionCoordinator>.GetEnumerator()
    {
        return GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
