/*
 * Progress report for a VCE log request, holding only a percentage and user state.
 */
using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.VceLogRequest
{
    public class VceLogRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        internal VceLogRequestProgressChangedArgs(int progressPercentage, object userState) : base(progressPercentage, userState)
        {}
    }
}
