using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.EndorsementKeyRequest
{
    /// <summary>
    /// Class for asynchronous endorsement key request progress event params
    /// </summary>
    public class EndorsementKeyRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Constructor for EndorsementKeyRequestProgressChangedArgs
        /// </summary>
        /// <param name="result">The result that the instruction contains</param>
        /// <param name="progressPercentage">Progress percentage</param>
        /// <param name="userState">Depends on value passed to the async operation</param>
        internal EndorsementKeyRequestProgressChangedArgs(IEndorsementKeyResult result, int progressPercentage,
            object userState) : base(progressPercentage, userState)
        {
            // The same result object the command holds, so progress handlers can see data before
            // completion.
            Result = result;
        }

        /// <summary>
        /// Result that the instruction contains
        /// </summary>
        public IEndorsementKeyResult Result { get; }
    }
}
