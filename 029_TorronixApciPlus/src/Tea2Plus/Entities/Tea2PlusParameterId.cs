/*
 * Identifies a parameter by its code string as a value type: two ids are equal when their codes
 * match ordinally, the hash and text form come straight from the code, and an explicit conversion
 * builds one from a Tea2ParameterId with the same code.
 */
namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    using Architecture.Entities;
    using Tea2;

    public struct Tea2PlusParameterId : IParameterId
    {
        public Tea2PlusParameterId(string parameterCode)
            : this()
        {
            this.Code = parameterCode;
        }

        public string Code { get; private set; }

        public override string ToString()
        {
            return Code;
        }

        public override bool Equals(object obj)
        {
            if (obj is Tea2PlusParameterId)
            {
                Tea2PlusParameterId other = (Tea2PlusParameterId)obj;
                return this.Code == other.Code;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.Code.GetHashCode();
        }

        public static explicit operator Tea2PlusParameterId(Tea2ParameterId parameterId)
        {
            return new Tea2PlusParameterId(parameterId.Code);
        }
    }
}
