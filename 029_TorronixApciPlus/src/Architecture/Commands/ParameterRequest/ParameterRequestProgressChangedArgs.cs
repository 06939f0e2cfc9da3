/*
 * Progress report for a parameter request that carries the list of parameters handed in by the
 * internal code raising it, beside the percentage and user state.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest
{
    /// <summary>
    /// ParameterRequestProgressChanged event args
    /// </summary>
    public class ParameterRequestProgressChangedArgs : ProgressChangedEventArgs
    {
        internal ParameterRequestProgressChangedArgs(IList<IParameter> parameters, int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
            // Stores the list reference as given, so later changes to that list show through this
            // property.
            Parameters = parameters;
        }

        /// <summary>
        /// Parameters
        /// </summary>
        public IList<IParameter> Parameters { get; }
    }
}
