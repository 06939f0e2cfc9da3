namespace Torronix.ApciPlus.Architecture.Commands.AcivateDtco
{
    /// <summary>
    /// Class storing DTCO activation progress args.
    /// </summary>
    public class ActivateDtcoProgressChangedArgs : System.ComponentModel.ProgressChangedEventArgs
    {
        /// <summary>
        /// Internal; carries only a percentage and user state.
        /// </summary>
        internal ActivateDtcoProgressChangedArgs(int progressPercentage, object userState)
        : base(progressPercentage, userState)
        { }

    }
}
