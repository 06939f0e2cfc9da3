/*
 * Reports a parameter without write access, quoting its code in the message and keeping it in
 * ParameterCode.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class ParameterNoWriteAccessException : Exception
    {
        internal ParameterNoWriteAccessException(string pCode)
            : base(string.Format("Parameter {0} has no write access", pCode))
        {
            ParameterCode = pCode;
        }

        public string ParameterCode { get; private set; }
    }
}
