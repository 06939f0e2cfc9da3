/*
 * Progress report for setting an ECU to normal mode. It carries only the percentage and user state
 * from ProgressChangedEventArgs.
 */
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.SetEcuNormalMode
{
    /// <summary>
    /// SetEcuNormalModeProgressChangedArgs
    /// </summary>
    public class SetEcuNormalModeProgressChangedArgs : ProgressChangedEventArgs
    {
        internal SetEcuNormalModeProgressChangedArgs(int progressPercentage, object userState) : base(progressPercentage, userState)
        {}
    }
}
