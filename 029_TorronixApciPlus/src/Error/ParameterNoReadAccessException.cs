/*
 * Reports a parameter without read access, quoting its code in the message and keeping it in
 * ParameterCode.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class ParameterNoReadAccessException : Exception
    {
        internal ParameterNoReadAccessException(string code)
            : base(String.Format("Parameter {0} has no read access.", code))
        {
            ParameterCode = code;
        }
        public string ParameterCode { get; internal set; }
    }
}
