/*
 * Progress report for a vehicle-wide parameter update. It holds an overall percentage plus a
 * dictionary that maps each string key to its own integer progress value, stored by reference.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterUpdate
{
    public class VehicleParameterUpdateProgressChangedArgs : ProgressChangedEventArgs
    {
        internal VehicleParameterUpdateProgressChangedArgs(int percentage, object userState,Dictionary<string,int> nodeprogresses)
            : base(percentage, userState)
        {
            NodeProgresses = nodeprogresses;
        }

        public Dictionary<string, int> NodeProgresses { get; private set; }
    }
}
