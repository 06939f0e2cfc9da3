/*
 * Progress report for a traffic request, holding only a percentage and user state.
 */
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.TrafficRequest
{
    public class TrafficRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        internal TrafficRequestProgressChangedArgs(int progressPercentage, object userState) : base(progressPercentage, userState)
        {}
    }
}
