using System;

namespace Torronix.ApciPlus.Tea2
{
    public class ParameterUpdateProperties : Architecture.Commands.ParameterUpdate.IParameterUpdateProperties
    {
        /// <summary>
        /// Reading or writing ResultLevel always throws.
        /// </summary>
        [Obsolete("Not supported for Tea2.")]
        public Architecture.Commands.ParameterUpdate.ParameterUpdateResultLevel ResultLevel
        {
            get
            {
                throw new NotSupportedException("Not supported for Tea2.");
            }
            set
            {
                throw new NotSupportedException("Not supported for Tea2.");
            }
        }

        /// <summary>
        /// If the node id does not matches the node id of the tester, this flag controls if the transaction should be immediately aborted or if the tester
        /// should jump to same node id time and retry.
        /// </summary>
        public bool AbortOnNodeError { get; set; }

        /// <summary>
        /// False by default, like AbortOnNodeError.
        /// </summary>
        public bool AbortNodeOnFirstFailure { get; set; }

        #region CONSTRUCTORS

        public ParameterUpdateProperties()
        {

        }

        #endregion

    }
}
