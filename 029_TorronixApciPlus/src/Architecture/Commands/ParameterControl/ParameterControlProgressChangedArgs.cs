using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterControl
{
    /// <summary>
    /// Class storing parameter control progress event params.
    /// </summary>
    public class ParameterControlProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ParameterControlProgressChangedArgs class.
        /// </summary>
        internal ParameterControlProgressChangedArgs(int progressPercentage, object userState) : base(progressPercentage, userState)
        { }
    }
}
