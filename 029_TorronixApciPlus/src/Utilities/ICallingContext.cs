/*
 * Declares an obsolete context that runs a callback with a state object and reports whether
 * invoking is required.
 */
namespace Torronix.ApciPlus.Utilities;

using Torronix.ApciPlus.Async.Operation;
using System;

    [Obsolete("Use ExecuteAsync() commands instead")]
    public interface ICallingContext
    {
        void Invoke(Callback callback, object state);

        bool InvokeRequired { get; }
    }
