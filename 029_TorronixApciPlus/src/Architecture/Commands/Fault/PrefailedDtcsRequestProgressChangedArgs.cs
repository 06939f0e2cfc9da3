using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    /// <summary>
    /// Class storing prefailed DTCs request event params.
    /// </summary>
    public class PrefailedDtcsRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Carries only a percentage and user state, with no partial data.
        /// </summary>
        internal PrefailedDtcsRequestProgressChangedArgs(int percentage, object userState)
            : base(percentage, userState)
        { }
    }
}
