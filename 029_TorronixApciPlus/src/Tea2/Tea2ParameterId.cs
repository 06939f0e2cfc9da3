/*
 * Wraps a parameter code string as a value-type identifier. Its equality, hash and text form all
 * come from that code alone, and both constructors and the explicit conversion from
 * Tea2PlusParameterId copy only the code.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2
{
    public struct Tea2ParameterId : IParameterId
    {
        public Tea2ParameterId(string parameterCode)
        {
            ParameterCode = parameterCode;
        }

        public Tea2ParameterId(IParameterId id)
        {
            ParameterCode = id.Code;
        }

        public string ParameterCode { get; }

        public string Code => ParameterCode;

        public override string ToString()
        {
            return ParameterCode;
        }

        /// <summary>
        /// Equality holds only against another Tea2ParameterId whose code is ordinal-equal, so a
        /// different IParameterId carrying the same code compares unequal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is Tea2ParameterId otherParameterId)
            {
                return Code == otherParameterId.Code;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode();
        }

        public static explicit operator Tea2ParameterId(Tea2PlusParameterId parameterId)
        {
            return new Tea2ParameterId(parameterId.Code);
        }
    }
}
