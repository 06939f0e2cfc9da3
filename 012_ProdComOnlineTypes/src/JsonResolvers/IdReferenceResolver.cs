/*
 * Implements Newtonsoft's IReferenceResolver with caches kept per serialization context. On write,
 * GetReference and IsReferenced use a context, type and identity map of ids; on read, AddReference
 * and ResolveReference use a separate context-to-id-to-object map. Every call that touches a
 * context stamps its time in contextLife. A background task started in the constructor wakes every
 * 30 seconds and removes contexts idle for more than 30 seconds from all three maps. Disposing
 * cancels that task and waits for it, which can block until its current sleep ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Serialization;

namespace ProdComOnline.Types.JsonResolvers
{
    public class IdReferenceResolver : IReferenceResolver, IDisposable
    {
        #region Constructors and Destructor

        /// <summary>
        /// The cleanup task starts at once, so each instance occupies a thread-pool task until it
        /// is disposed.
        /// </summary>
        public IdReferenceResolver()
        {
            removeOldContextsFromCacheCts = new CancellationTokenSource();
            removeOldContextsFromCacheTask = CreateRemoveOldContextsFromCacheTask(removeOldContextsFromCacheCts.Token);
        }

        /// <summary>
        /// The finalizer only signals cancellation; the task ends at its next wake-up.
        /// </summary>
        ~IdReferenceResolver()
        {
            Dispose(false);
        }

        #endregion

        private CancellationTokenSource removeOldContextsFromCacheCts;
        private Task removeOldContextsFromCacheTask;
        private bool isDisposed;
        /// <summary>
        /// Context, then value type, then the value itself (compared by reference), then reference
        /// id. Each object has its own id within a context, even when it equals another.
        /// </summary>
        private readonly IDictionary<object, IDictionary<Type, IDictionary<object, string>>> contextCache = new ConcurrentDictionary<object, IDictionary<Type, IDictionary<object, string>>>();
        private readonly IDictionary<object, IDictionary<string, object>> contextObjectCache = new ConcurrentDictionary<object, IDictionary<string, object>>();
        /// <summary>
        /// Holds the last-use time per context for both caches and is the only input the cleanup
        /// sweep reads.
        /// </summary>
        private readonly IDictionary<object, DateTime> contextLife = new ConcurrentDictionary<object, DateTime>();

        #region IReferenceResolver Members

        /// <summary>
        /// Ids are made on first request and reused afterwards. Example: a value of type Foo with
        /// hash code 42 gets "Foo_42"; another object of that type with the same hash code gets a
        /// count added, such as "Foo_42_1".
        /// </summary>
        public string GetReference(object context, object value)
        {
            // value must be non-null, since GetType on null throws.
            var type = value.GetType();

            IDictionary<Type, IDictionary<object, string>> typeCache;

            if (!contextCache.ContainsKey(context))
            {
                typeCache = new ConcurrentDictionary<Type, IDictionary<object, string>>();
                contextCache.Add(context, typeCache);
                contextLife.Add(context, DateTime.Now);
            }
            else
            {
                typeCache = contextCache[context];
                contextLife[context] = DateTime.Now;
            }

            IDictionary<object, string> hashCache;

            if (!typeCache.ContainsKey(type))
            {
                hashCache = new ConcurrentDictionary<object, string>(ReferenceEqualityComparer.Instance);

                typeCache.Add(type, hashCache);
            }
            else
            {
                hashCache = typeCache[type];
            }

            if (!hashCache.ContainsKey(value))
            {
                var refId = GetReferenceId(value);

                // Hash codes can clash, so a clashing id gets the current entry count of this
                // type's map appended; with three entries already present, the clash gets "_3".
                if (hashCache.Values.Contains(refId))
                {
                    refId += "_" + hashCache.Count;
                }

                hashCache.Add(value, refId);
            }

            return hashCache[value];
        }

        /// <summary>
        /// Checks only the write-side map filled by GetReference. It refreshes the context's time
        /// even when the type or value is not found.
        /// </summary>
        public bool IsReferenced(object context, object value)
        {
            var type = value.GetType();

            if (!contextCache.ContainsKey(context))
            {
                return false;
            }

            contextLife[context] = DateTime.Now;

            var typeCache = contextCache[context];

            if (!typeCache.ContainsKey(type))
            {
                return false;
            }

            var hashCache = typeCache[type];

            return hashCache.ContainsKey(value);
        }

        /// <summary>
        /// Reads only the read-side map filled by AddReference, never ids issued by GetReference.
        /// It returns null for a blank id, an unknown context or an unknown id.
        /// </summary>
        public object ResolveReference(object context, string reference)
        {
            if (string.IsNullOrWhiteSpace(reference))
            {
                return null;
            }

            if (!contextObjectCache.ContainsKey(context))
            {
                return null;
            }

            var cache = contextObjectCache[context];
            contextLife[context] = DateTime.Now;

            if (!cache.ContainsKey(reference))
            {
                return null;
            }

            return cache[reference];
        }

        /// <summary>
        /// The first registration of an id wins; later adds with the same id in that context are
        /// ignored.
        /// </summary>
        public void AddReference(object context, string reference, object value)
        {
            IDictionary<string, object> cache;

            if (!contextObjectCache.ContainsKey(context))
            {
                cache = new ConcurrentDictionary<string, object>();
                contextObjectCache.Add(context, cache);
                contextLife.Add(context, DateTime.Now);
            }
            else
            {
                cache = contextObjectCache[context];
                contextLife[context] = DateTime.Now;
            }

            if (cache.ContainsKey(reference))
            {
                return;
            }

            cache.Add(reference, value);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Both paths signal the cleanup task to stop; only the disposing path waits for it and
        /// releases it.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if (isDisposed)
            {
                return;
            }

            // The task checks the token only after each 30-second sleep.
            removeOldContextsFromCacheCts.Cancel();

            if (isDisposing)
            {
                // Blocks until the task's current sleep ends, up to 30 seconds.
                removeOldContextsFromCacheTask.Wait();
                removeOldContextsFromCacheTask.Dispose();

                removeOldContextsFromCacheCts = null;
                removeOldContextsFromCacheTask = null;
            }

            isDisposed = true;
        }

        /// <summary>
        /// Type.Name has no namespace, and generic names keep their arity marker; for example, a
        /// List&lt;int&gt; with hash code 7 gives "List`1_7".
        /// </summary>
        private static string GetReferenceId(object value)
        {
            if (value == null)
            {
                return null;
            }

            var name = value.GetType().Name;
            var hashcode = value.GetHashCode().ToString();

            return name + "_" + hashcode;
        }

        private Task CreateRemoveOldContextsFromCacheTask(CancellationToken cancellationToken)
        {
            // The lambda uses only these locals and the token, so the running task holds no
            // reference to the resolver itself, and an undisposed instance can still be finalized.
            var contextCache = this.contextCache;
            var contextObjectCache = this.contextObjectCache;
            var contextLife = this.contextLife;

            return Task.Run(() =>
            {
                // The same span serves as the sleep interval and the idle limit, so a context last
                // used at t=0 goes at the first sweep after t=30, up to about 60 seconds later.
                var lifeTimeSpan = TimeSpan.FromSeconds(30);

                while (true)
                {
                    Thread.Sleep(lifeTimeSpan);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // Any exception during a sweep is swallowed, and the loop goes back to sleep.
                    try
                    {
                        var contextsToRemove = contextLife
                            .Where(cl => DateTime.Now - cl.Value > lifeTimeSpan)
                            .Select(cl => cl.Key).ToList();

                        if (!contextsToRemove.Any())
                        {
                            continue;
                        }

                        foreach (var context in contextsToRemove)
                        {
                            if (contextCache.ContainsKey(context))
                            {
                                // Removing a context drops both id maps, so later calls for it
                                // rebuild its caches from empty.
                                contextCache.Remove(context);
                            }

                            if (contextObjectCache.ContainsKey(context))
                            {
                                contextObjectCache.Remove(context);
                            }

                            if (contextLife.ContainsKey(context))
                            {
                                contextLife.Remove(context);
                            }
                        }
                    }
                    catch
                    {
                        /* NOTHING */
                    }
                }
            }, cancellationToken);
        }

        #endregion
    }
}
