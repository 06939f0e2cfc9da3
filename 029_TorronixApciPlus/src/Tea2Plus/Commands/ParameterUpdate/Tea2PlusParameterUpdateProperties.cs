using System.Linq;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Commands.ParameterUpdate
{
    /// <summary>
    /// Parameter Update properties
    /// </summary>
    public class Tea2PlusParameterUpdateProperties : IParameterUpdateProperties
    {
        /// <summary>
        /// Creates a new instance of properties for Parameter Update
        /// </summary>
        public Tea2PlusParameterUpdateProperties()
        {
            // Node-level results by default; both abort flags start out false.
            ResultLevel = ParameterUpdateResultLevel.NodeResultLevel;
        }

        /// <summary>
        /// Result Level of the Parameter Update
        /// </summary>
        public ParameterUpdateResultLevel ResultLevel { get; set; }

        /// <summary>
        /// True if the entire parameter update should be aborted on any node failure, 
        /// false otherwise.
        /// </summary>
        public bool AbortOnNodeError { get; set; }

        /// <summary>
        /// True if the writing should stop on a first failure recieved from the node.
        /// false otherwise.
        /// </summary>
        public bool AbortNodeOnFirstFailure { get; set; }
        private static DoubleLog log = new DoubleLog(typeof(Tea2PlusParameterUpdateProperties));
    }
}
