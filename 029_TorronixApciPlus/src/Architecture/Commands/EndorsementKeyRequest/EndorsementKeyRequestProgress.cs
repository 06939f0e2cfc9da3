using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Architecture.Commands.EndorsementKeyRequest
{
    /// <summary>
    /// Represents an intermediate status report of an endorsement key request.
    /// </summary>
    public class EndorsementKeyRequestProgress : IProgressReport
    {
        /// <summary>
        /// Initializes a new EndorsementKeyRequestProgress instance.
        /// </summary>
        /// <param name="result">Endorsement keys received so far.</param>
        /// <param name="progressPercentage">Progress expressed as percent.</param>
        internal EndorsementKeyRequestProgress(IEndorsementKeyResult result, int progressPercentage)
        {
            // The result is stored as given and may be partial while the request is still running.
            this.ProgressPercentage = progressPercentage;
            this.Result = result;
        }        

        /// <summary>
        /// Progress expressed as percent.
        /// </summary>
        public int ProgressPercentage { get; }


        /// <summary>
        /// Received endorsement keys.
        /// </summary>
        public IEndorsementKeyResult Result { get; }
    }
}
