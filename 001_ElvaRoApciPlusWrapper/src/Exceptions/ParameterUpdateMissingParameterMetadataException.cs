/*
 * Signals missing parameter metadata during an update, under code 20165. It can carry either a
 * free message or a parameter id with the fixed message "Metadata not found".
 */
using System;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20165)]
    public class ParameterUpdateMissingParameterMetadataException : ApciPlusWrapperException
    {
        /// <summary>
        /// This overload leaves ParameterId null until a caller assigns it through the public
        /// setter.
        /// </summary>
        public ParameterUpdateMissingParameterMetadataException(string message) : base(message)
        {
        }

        public ParameterUpdateMissingParameterMetadataException(IParameterId parameterId) : base("Metadata not found")
        {
            ArgumentNullException.ThrowIfNull(parameterId);
            ParameterId = parameterId;
        }

        /// <summary>
        /// Settable after construction, so holders of the exception can attach or replace the id.
        /// </summary>
        public IParameterId ParameterId { get; set; }
    }
}
