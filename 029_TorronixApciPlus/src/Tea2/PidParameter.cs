/*
 * Defines a Tea2 parameter that is read-only whenever its constructor names an access mode,
 * whatever the binding holds. A PPID parameter, by contrast, picks its mode from its PPID number.
 * The parameterless, code-only and copy constructors pass no access mode and simply forward to the
 * base class.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord;

namespace Torronix.ApciPlus.Tea2
{
    public class PidParameter : Tea2Parameter
    {
        public PidParameter()
            : base()
        {

        }

        /// <summary>
        /// Unlike PpidParameter, the binding's PPID number is not consulted here, and the mode is
        /// fixed to ReadOnly.
        /// </summary>
        public PidParameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData)
            : base(code, parameterBinding, caption, description, globalData, AccessModeType.ReadOnly)
        {
        }

        public PidParameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData, int size)
            : base(code, parameterBinding, caption, description, globalData, size, AccessModeType.ReadOnly)
        {
        }

        internal PidParameter(string caption, string description, IValueRecord value, string code)
            : base(caption, description, value, code, AccessModeType.ReadOnly)
        {
        }

        /// <summary>
        /// No access mode is passed, so this parameter gets whatever mode the base class assigns
        /// from the code alone.
        /// </summary>
        public PidParameter(string parameterCode)
            : base(parameterCode)
        {
        }

        public PidParameter(Tea2Parameter other) : base(other)
        {
        }
    }
}
