using System;
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.DefineDynamicDataIdentifier
{
    /// <summary>
    /// Class for asynchronous define dynamic data identifier event params.
    /// </summary>
    [Obsolete("Use ExecuteAsync() commands instead")]
    public class DefineDynimicDataIdentifierCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Internal, so only the library raises this completion event.
        /// </summary>
        internal DefineDynimicDataIdentifierCompletedEventArgs(Results.IDefineDynamicDataIdentifierResult result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Unlike the other completion args, Result is an auto-property. Reading it does not
            // throw on error or cancel, so callers must check Error and Cancelled themselves.
            Result = result;
        }

        /// <summary>
        /// Gets define dynamic data identifier results
        /// </summary>
        public Results.IDefineDynamicDataIdentifierResult Result { get; }
    }
}
