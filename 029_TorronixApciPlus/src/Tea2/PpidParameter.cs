using System;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord;

namespace Torronix.ApciPlus.Tea2 {
    /// <summary>
    /// Represents a Parameter replying on Transport Protocol Application layer Parameter Protocol Identifier
    /// To be used with e.g. TransportReadRequest classes
    ///
    /// Linked to 2452-1 SAE TP Speicification
    ///
    /// Reference TP Spec:
    /// Section 3.8.1: Parameter Identifier
    /// Section 3.8.2: PPID Value Assignment
    /// </summary>
    public class PpidParameter : Tea2Parameter
    {
        /// <summary>
        /// PPID numbers 0 to 253 inclusive are read-write; anything else, negatives included, is
        /// read-only.
        /// </summary>
        internal const short ppidNumberReadWriteSpanLower = 0;
        internal const short ppidNumberReadWriteSpanUpper = 253;

        public PpidParameter()
            : base()
        {

        }

        /// <summary>
        /// The binding must carry a PPID number; if SPPIDNumber is null, reading .Value throws
        /// InvalidOperationException before the base constructor runs.
        /// </summary>
        public PpidParameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData)
            : base(code, parameterBinding, caption, description, globalData, GetAccessModeType(parameterBinding.PpidStruct.SPPIDNumber).Value)
        {
        }

        public PpidParameter(string code, ParameterBinding parameterBinding, string caption, string description, IGlobalData globalData, int size)
            : base(code, parameterBinding, caption, description, globalData, size, GetAccessModeType(parameterBinding.PpidStruct.SPPIDNumber).Value)
        {
        }

        /// <summary>
        /// Unlike the public constructors, a null ppidNr is allowed here and passes a null access
        /// mode to the base.
        /// </summary>
        internal PpidParameter(string caption, string description, IValueRecord value, string code, short? ppidNr)
            : base(caption, description, value, code, GetAccessModeType(ppidNr))
        {
        }

        public PpidParameter(string parameterCode)
            : base(parameterCode)
        {
        }

        public PpidParameter(Tea2Parameter other) : base(other)
        {
        }

        // Access mode type is specific to SAE standard where ppidNr really matters.
        internal static AccessModeType? GetAccessModeType(short? ppidNr)
        {
            // Null means the PPID number is unknown, so no access mode can be derived.
            if (ppidNr == null)
            {
                return null;
            }
            // read-write ppid span
            return ppidNr >= ppidNumberReadWriteSpanLower && ppidNr <= ppidNumberReadWriteSpanUpper
                ? AccessModeType.ReadWrite
                : AccessModeType.ReadOnly;
        }

        /// <summary>
        /// A scalar with unknown size is a scalar that has no size before reading parameter.
        /// After reading it will know the real size. Scalar size is only known after reading in physical signal descriptor.
        /// This method will always return the correct value which varies over time, so do not store the result returned
        /// by this method.
        /// </summary>
        /// <returns>if this scalar has a size unknown to user</returns>
        public bool IsScalarWithUnknownSize => IncompleteValueRecord is ScalarRecord;

        /// <summary>
        /// Set final record size to prepared scalar. The scalar can hence be used as a value itself.
        /// </summary>
        /// <param name="size">number of bytes in record</param>
        public void DefineScalarRecordSize(byte size)
        {
            // Throws unless a scalar is still pending; after a successful call
            // IsScalarWithUnknownSize turns false, so a second call throws too.
            var scalar = IncompleteValueRecord as ScalarRecord ?? throw new Exception("This is not an incompletely defined scalar. " +
                "Call this method only if property IsScalarWithUnknownSize is true.");
            // The size has to be set before the record is published as the value, because readers
            // treat the value as complete.
            scalar.Resize(size);
            value = scalar;
            // Clearing the pending record is what marks the size as known.
            IncompleteValueRecord = null;
        }

        /// <summary>
        /// A array with unknown size is a array that has no size before reading parameter.
        /// After reading it will know the real size. Array size is only known after reading in physical signal descriptor.
        /// This method will always return the correct value which varies over time, so do not store the result returned
        /// by this method.
        /// </summary>
        /// <returns>if this array has a size unknown to user</returns>
        public bool IsArrayWithUnknownSize => IncompleteValueRecord is ArrayRecord;

        /// <summary>
        /// Set final record size to prepared array. The array can hence be used as a value itself.
        /// </summary>
        /// <param name="size">number of bytes in record</param>
        public void DefineArrayRecordSize(byte size)
        {
            // Throws unless an array is still pending; after a successful call
            // IsArrayWithUnknownSize turns false, so a second call throws too.
            var array = IncompleteValueRecord as ArrayRecord ?? throw new Exception("This is not an incompletely defined array. " +
                "Call this method only if property IsArrayWithUnknownSize is true.");
            // The size has to be set before the record is published as the value, because readers
            // treat the value as complete.
            array.Resize(size);
            value = array;
            // Clearing the pending record is what marks the size as known.
            IncompleteValueRecord = null;
        }
    }
}
