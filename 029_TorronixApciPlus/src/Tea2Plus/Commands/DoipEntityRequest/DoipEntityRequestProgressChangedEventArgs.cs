/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/DoipEntityRequestProgressChangedEventArgs/*" />
namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest
{
    /// <summary>
    /// Implements ProgressChangedEventArgs
    /// for DoIP entity Request
    /// </summary>
    public class DoipEntityRequestProgressChangedEventArgs : global::System.ComponentModel.ProgressChangedEventArgs
    {
        /// <summary>
        /// Creates and instance of DoipEntityRequestProgressChangedEventArgs class
        /// </summary>
        /// <param name="progressPercentage">Progress percentage</param>
        /// <param name="userState">Custom data</param>
        public DoipEntityRequestProgressChangedEventArgs(int progressPercentage, object userState) : base(progressPercentage, userState)
        {
        }
    }
}
