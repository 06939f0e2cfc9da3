/*
 * Turns a parameter failure into a wrapper exception with code 20004 and exposes the specific
 * nested cause through typed properties. It can be built from a library ParameterException, or
 * from a wrapper exception that is already translated. With a library exception, the nested
 * InnerException is tested against several library types. A match is converted into its wrapper
 * counterpart through mapperService, and the other properties stay null. A parameter write that
 * times out produces a ParameterTimedOutException instead. ParameterId and NodeId are mapped on
 * every read, so each access calls mapperService again.
 */
using System;
using Torronix.ApciPlus.Error;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.SharedKernel.Exceptions;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;

namespace ElvaRo.ApciPlusWrapper.Exceptions
{
    [Serializable]
    [ErrorCode(20004)]
    public class ParameterException : ApciPlusWrapperException
    {
        private readonly Torronix.ApciPlus.Error.ParameterException innerException;
        private readonly IMapperService mapperService;

        /// <summary>
        /// Used when the cause is already a wrapper exception; no library exception is stored, so
        /// innerException stays null here.
        /// </summary>
        internal ParameterException(ApciPlusWrapperException innerException, IMapperService mapperService) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            ArgumentNullException.ThrowIfNull(mapperService);
            this.mapperService = mapperService;

            // Only a metadata-missing cause is recognised on this path; any other wrapper
            // exception leaves all five cause properties null.
            if (innerException is ParameterUpdateMissingParameterMetadataException exception)
            {
                ParameterUpdateMissingParameterMetadataException = exception;
            }
        }

        internal ParameterException(Torronix.ApciPlus.Error.ParameterException innerException, IMapperService mapperService) : base(innerException)
        {
            ArgumentNullException.ThrowIfNull(innerException);
            ArgumentNullException.ThrowIfNull(mapperService);
            this.innerException = innerException;
            this.mapperService = mapperService;

            // With no nested cause there is nothing to classify, so all cause properties remain
            // null.
            if (innerException.InnerException == null)
            {
                return;
            }

            if (innerException.InnerException is Torronix.ApciPlus.Error.ParameterBindingMissingException exception)
            {
                // A library binding-missing cause is exposed as the wrapper's metadata-missing
                // type, not as ParameterBindingMissingException.
                ParameterUpdateMissingParameterMetadataException = mapperService.Map<ParameterUpdateMissingParameterMetadataException>(exception);
            }

            if (innerException.InnerException is Torronix.ApciPlus.Error.ParameterValueConflictException conflictException)
            {
                ParameterValueConflictException = mapperService.Map<ParameterValueConflictException>(conflictException);
            }

            if (innerException.InnerException is Torronix.ApciPlus.Error.ParameterPartialFailException failException)
            {
                ParameterPartialFailException = mapperService.Map<ParameterPartialFailException>(failException);
            }

            // Each test is independent, so the property filled is the one whose library type
            // matches the nested exception.
            if (innerException.InnerException is Torronix.ApciPlus.Error.FingerprintMissingException fingerprintMissingException)
            {
                FingerprintMissingException = mapperService.Map<FingerprintMissingException>(fingerprintMissingException);
            }

            // Only a send or receive timeout of a parameter write (numeric or string) counts as a
            // parameter timeout; other APCI failures leave this null.
            if (innerException.InnerException is Torronix.ApciPlus.ApciWrapper.ApciException apci
                && (apci.Function == Function.WriteNumericParameter || apci.Function == Function.WriteStringParameter)
                && (apci.ReturnCode == ReturnCode.SendTimeout || apci.ReturnCode == ReturnCode.ReceiveTimeout))
            {
                // Keeps the APCI exception as the inner exception, so its function and return code
                // remain reachable from this property.
                ParameterTimedOutException = new ParameterTimedOutException(apci.Message, apci);
            }
        }

        /// <summary>
        /// Falls back to the base message when this object came from the wrapper-exception
        /// constructor, which does not set innerException.
        /// </summary>
        public override string Message => innerException != null ? innerException.Message : base.Message;

        public IParameterId ParameterId => mapperService.Map<IParameterId>(innerException.ParameterId);

        public INodeId NodeId => mapperService.Map<INodeId>(innerException.NodeId);

        public ParameterValueConflictException ParameterValueConflictException { get; }

        public ParameterPartialFailException ParameterPartialFailException { get; }

        public ParameterUpdateMissingParameterMetadataException ParameterUpdateMissingParameterMetadataException { get; }

        public FingerprintMissingException FingerprintMissingException { get; }

        public ParameterTimedOutException ParameterTimedOutException { get; }
    }
}
