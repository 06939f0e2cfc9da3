using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// A parameter read and written at a memory address of the unit. Its access mode comes from
    /// the edit level of the binding: 1 is read-write, 2 write-only, any other read-only, the same
    /// mapping the XML export uses.
    /// </summary>
    public class AddressParameter : Tea2Parameter
    {
        public AddressParameter()
            : base()
        {
        }

        public AddressParameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData)
            : base(code, parameterBinding, caption, description, globalData, GetAccessModeType(parameterBinding.ParameterStruct))
        {
        }

        public AddressParameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData, int size)
            : base(code, parameterBinding, caption, description, globalData, size, GetAccessModeType(parameterBinding.ParameterStruct))
        {
        }

        /// <summary>
        /// The value record and access mode are handed in directly rather than built from a binding.
        /// </summary>
        internal AddressParameter(string caption, string description, IValueRecord value, string code, AccessModeType? accessMode)
            : base(caption, description, value, code, accessMode)
        {
        }

        public AddressParameter(string parameterCode)
            : base(parameterCode)
        {
        }

        public AddressParameter(Tea2Parameter other) : base(other)
        {
        }

        /// <summary>
        /// Level of the parameter in the unit's data; 0 without an address binding.
        /// </summary>
        public int Level => ParameterBinding?.ParameterStruct?.bLevel ?? 0;

        internal static AccessModeType GetAccessModeType(ParameterStruct parameterStruct)
        {
            switch (parameterStruct.bEditLevel)
            {
                case 1:
                    return AccessModeType.ReadWrite;
                case 2:
                    return AccessModeType.WriteOnly;
                default:
                    return AccessModeType.ReadOnly;
            }
        }
    }
}
