/*
 * Carries the DoIP result of a failed confirmation together with the underlying exception, and
 * puts the result name into the message.
 */
using System;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    class DoipNegativeConfirmException : Exception
    {
        public DoipNegativeConfirmException(DoIp_Result result, Exception inner) : base(CreateMessage(result), inner)
        {
            Result = result;
        }
        public DoIp_Result Result { get; }

        private static string CreateMessage(DoIp_Result result)
        {
            return string.Format("ISO13400 Error: {0}.", result);
        }
    }
}
