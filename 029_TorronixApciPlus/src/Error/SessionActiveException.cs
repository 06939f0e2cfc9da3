using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception to signal that sessions of a specified type are active.
    /// </summary>
    /// <typeparam name="Key">The session key type.</typeparam>
    public class SessionActiveException<Key> : Exception
    {
        /// <summary>
        /// A null requester throws NullReferenceException here, while the base constructor is still
        /// running.
        /// </summary>
        private static string CreateMsg(Key key, object requester)
        {
            // Only the requester's type name is printed, not the object itself; the key uses its
            // ToString.
            return string.Format("Sessions cannot be reserved by {0}. Session for {1} {2} is active.",
                                 requester.GetType().Name,
                                 typeof(Key).Name,
                                 key);
        }

        /// <summary>
        /// Constructs a <see cref="SessionActiveException{Key}"/>.
        /// </summary>
        /// <param name="key">The active key.</param>
        /// <param name="requester">The requester.</param>
        public SessionActiveException(Key key, object requester)
            : base(CreateMsg(key, requester))
        {
            // The key and requester are kept by reference for callers to inspect.
            ActiveKey = key;
            Requester = requester;
        }

        /// <summary>
        /// The active key.
        /// </summary>
        public Key ActiveKey { get; private set; }
        /// <summary>
        /// The requesting object.
        /// </summary>
        public object Requester { get; private set; }
    }
}
