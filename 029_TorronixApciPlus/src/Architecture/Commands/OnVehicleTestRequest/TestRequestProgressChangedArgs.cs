using System.Collections.Generic;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest
{
   
    /// <summary>
    /// AsyncStart for asyncronus on vehicle test requests
    /// </summary>
    public class TestRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Constructor for TestRequestProgressChangedArgs
        /// </summary>
        /// <param name="tests"></param>
        /// <param name="progressPercentage"></param>
        /// <param name="userState"></param>
        internal TestRequestProgressChangedArgs(IList<IOnVehicleTestDefinition> tests, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {

        }
    }
}
