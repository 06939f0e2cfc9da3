/*
 * Progress report for a parameter update, carrying a caller-supplied count of ECU resets beside
 * the percentage and user state.
 */
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterUpdate
{
    public class ParameterUpdateProgressChangedArgs : ProgressChangedEventArgs
    {
        internal ParameterUpdateProgressChangedArgs(int percentage, object userState, int ecuResets)
            : base(percentage, userState)
        {
            ECUResets = ecuResets;
        }

        public int ECUResets { get; private set; }
    }
}
