/*
 * Base for service tasks whose request carries a sub-function byte. Each constructor forwards to
 * the matching ServiceTask constructor and stores the byte, and CheckSubFunction compares it with
 * the sub-function in the confirmation.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using Torronix.ApciPlus.Communication.ApplicationLayerBase;
    using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
    using Torronix.ApciPlus.Error;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Utilities;

    internal abstract class ServiceTaskWithSubFunction : ServiceTask
    {
        protected byte subFunction;

        protected ServiceTaskWithSubFunction(
            IDiagnosticServices appLayer,
            IServiceBase service,
            ushort sa,
            ushort ta,
            TAType taType,
            int priority,
            byte subFunction)
            : base(appLayer, service, sa, ta, taType, priority)
        {
            this.subFunction = subFunction;
        }

        protected ServiceTaskWithSubFunction(
            IDiagnosticServices appLayer,
            IServiceBase service,
            ushort sa,
            ushort ta,
            TAType taType,
            bool suppressPositiveResponse,
            int priority,
            byte subFunction)
            : base(appLayer, service, sa, ta, taType, suppressPositiveResponse, priority)
        {
            this.subFunction = subFunction;
        }

        /// <summary>
        /// Variant that takes an application layer provider and a service identifier byte instead
        /// of a service object and a source address.
        /// </summary>
        protected ServiceTaskWithSubFunction(
            IApplicationLayerProvider provider,
            byte si,
            ushort ta,
            TAType taType,
            bool suppressPositiveResponse,
            int priority,
            byte subFunction)
            : base(provider, si, ta, taType, suppressPositiveResponse, priority)
        {
            this.subFunction = subFunction;
        }

        /// <summary>
        /// Returns true on a match. On a mismatch it builds a SubFunctionMismatchException with the
        /// expected and received values, the service and the target address. It passes that
        /// exception through log.Error, hands the result to Conclude and returns false.
        /// </summary>
        internal override bool CheckSubFunction(BaseConfirmParams parameters)
        {
            if (parameters.SubFunction.Equals(this.subFunction))
            {
                return true;
            }

            Conclude(log.Error(new SubFunctionMismatchException(this.subFunction, parameters.SubFunction, this.Service, this.ta)));
            return false;
        }

        private static readonly PrivateLog log = new PrivateLog(typeof(ServiceTaskWithSubFunction));
    }
}
