/*
 * Keeps one Security per key, built by a supplied factory on first lookup and reused afterwards;
 * the two-key form nests one single-key collection per outer key. Each collection locks its own
 * dictionary. An inner collection builds a Security by looking up its own outer key, so the
 * factory receives both keys.
 */
using System.Collections;

namespace Torronix.ApciPlus.Architecture.Security;

internal class SecurityCollection<Key>(CreateSecurityDelegate<Key> createSecurity) : ISecurityCollection<Key>, IDisposable, IEnumerable<Security>
{
    private readonly Dictionary<Key, Security> securities = [];
    private readonly Lock _syncObject = new();


    ISecurity ISecurityCollection<Key>.this[Key key] => this[key];

    /// <summary>
    /// Creation happens inside the lock, so concurrent lookups of a new key get the same instance.
    /// </summary>
    public Security this[Key key]
    {
        get
        {
            using (_syncObject.EnterScope())
            {
                if (!securities.TryGetValue(key, out var value))
                {
                    value = createSecurity(this, key);
                    securities.Add(key, value);
                }

                return value;
            }
        }
    }

    public void Dispose()
    {
        using (_syncObject.EnterScope())
        {
            foreach (IDisposable value in securities.Values)
            {
                value.Dispose();
            }
            securities.Clear();
        }
    }

    /// <summary>
    /// Disposing drops the Security's target and removes it, so a later lookup of the same key
    /// creates a new one.
    /// </summary>
    public void Dispose(Key key)
    {
        using (_syncObject.EnterScope())
        {
            if (securities.TryGetValue(key, out var value))
            {
                value.Dispose();
                securities.Remove(key);
            }
        }
    }

    /// <summary>
    /// The lock covers only getting the enumerator, not the iteration that follows.
    /// </summary>
    public IEnumerator<Security> GetEnumerator()
    {
        using (_syncObject.EnterScope())
        {
            return securities.Values.GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

internal class SecurityCollection<Key1, Key2>(CreateSecurityDelegate<Key1, Key2> createSecurity) : ISecurityCollection<Key1, Key2>, IDisposable, IEnumerable<SecurityCollection<Key2>>
{
    private readonly Dictionary<Key1, SecurityCollection<Key2>> collections = [];
    private readonly Lock _syncObject = new();


    ISecurityCollection<Key2> ISecurityCollection<Key1, Key2>.this[Key1 key] => this[key];

    public SecurityCollection<Key2> this[Key1 key]
    {
        get
        {
            using (_syncObject.EnterScope())
            {
                if (!collections.TryGetValue(key, out var value))
                {
                    value = new SecurityCollection<Key2>(CreateSecurity);
                    collections.Add(key, value);
                }

                return value;
            }
        }
    }

    /// <summary>
    /// Finds the outer key by reference to the inner collection; Single throws if that collection
    /// is no longer in the map, as after Dispose(key). It runs while the inner indexer holds its
    /// lock, so locks are taken inner first, then outer.
    /// </summary>
    private Security CreateSecurity(SecurityCollection<Key2> collection, Key2 key2)
    {
        Key1 key1;
        using (_syncObject.EnterScope())
        {
            key1 = collections.Single(pair => pair.Value == collection).Key;
        }
        return createSecurity(key1, key2);
    }

    /// <summary>
    /// Removes under the lock and disposes outside it, so the inner collection's lock is never
    /// taken while this one is held.
    /// </summary>
    public void Dispose(Key1 key)
    {
        SecurityCollection<Key2>? value;
        using (_syncObject.EnterScope())
        {
            collections.Remove(key, out value);
        }
        value?.Dispose();
    }

    public void Dispose()
    {
        List<SecurityCollection<Key2>> values;
        using (_syncObject.EnterScope())
        {
            // Values are copied before clearing so they can be disposed after the lock is
            // released.
            values = [.. collections.Values];
            collections.Clear();
        }
        foreach (IDisposable value in values)
        {
            value.Dispose();
        }
    }

    public IEnumerator<SecurityCollection<Key2>> GetEnumerator()
    {
        using (_syncObject.EnterScope())
        {
            return collections.Values.GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
