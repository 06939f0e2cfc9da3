using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// An array of primitive values together with the type of the original array, with implicit conversions to and from .NET primitive arrays.
    /// </summary>
    [Serializable]
    public sealed class PrimitiveArray : IEnumerable<PrimitiveValue>
    {
        /// <summary>
        /// Instantiates a new instance.
        /// </summary>
        /// <param name="t">The type of the original array.</param>
        /// <param name="value">The array of values.</param>
        public PrimitiveArray(Type t, Array value)
        {
            Type = t;
            Value = value;
        }

        /// <summary>
        /// Gets the type of the original array.
        /// </summary>
        public Type Type { get; private set; }

        /// <summary>
        /// Gets the array of values.
        /// </summary>
        public Array Value { get; private set; }

        /// <summary>
        /// Retrieves an enumerator for iterating over the elements of a collection.
        /// </summary>
        public IEnumerator<PrimitiveValue> GetEnumerator()
        {
            // Value must actually be a PrimitiveValue[]; any other array type makes this cast
            // throw. The implicit conversion from Array always stores one, except when the
            // constructor was called directly with a different array.
            return ((PrimitiveValue[])Value).AsEnumerable().GetEnumerator();
        }

        /// <summary>
        /// Retrieves an instance of IEnumerator to iterate over the collection.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator works for any array type in Value, unlike the generic one
            // above.
            return Value.GetEnumerator();
        }

        /// <summary>
        /// Performs a safe cast of the PrimitiveArray instance to an sbyte array if the instance is not null.
        /// </summary>
        public static implicit operator sbyte[](PrimitiveArray v)
        {
            // A null PrimitiveArray becomes a null array rather than throwing. Each element goes
            // through PrimitiveValue's own explicit conversion, so what happens on out-of-range
            // values depends on those operators.
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (sbyte)p);
        }

        /// <summary>
        /// Converts a PrimitiveArray instance to a short array if the instance is not null.
        /// </summary>
        public static implicit operator short[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (short)p);
        }

        /// <summary>
        /// Performs a conversion from PrimitiveArray to an array of integers, if the PrimitiveArray is not null.
        /// </summary>
        public static implicit operator int[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (int)p);
        }

        /// <summary>
        /// Converts a PrimitiveArray object to a long array if the input is not null.
        /// </summary>
        public static implicit operator long[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (long)p);
        }

        /// <summary>
        /// Converts a PrimitiveArray object to byte array if the object is not null.
        /// </summary>
        public static implicit operator byte[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (byte)p);
        }

        /// <summary>
        /// Converts the value of a PrimitiveArray object into a ushort array.
        /// </summary>
        public static implicit operator ushort[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (ushort)p);
        }

        /// <summary>
        /// Performs an implicit cast of the PrimitiveArray object to a uint array, with a null check.
        /// </summary>
        public static implicit operator uint[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (uint)p);
        }

        /// <summary>
        /// Performs a safe cast of the PrimitiveArray instance to a ulong array if it is not null.
        /// </summary>
        public static implicit operator ulong[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (ulong)p);
        }

        /// <summary>
        /// Performs an implicit conversion of the PrimitiveArray instance to an array of strings if the instance is not null.
        /// </summary>
        public static implicit operator string[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (string)p);
        }

        /// <summary>
        /// Converts a PrimitiveArray object to a float array if the object is not null.
        /// </summary>
        public static implicit operator float[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (float)p);
        }

        /// <summary>
        /// Converts a PrimitiveArray object into a double array, handling null checks.
        /// </summary>
        public static implicit operator double[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (double)p);
        }

        /// <summary>
        /// Converts a PrimitiveArray object to a decimal array if the object is not null.
        /// </summary>
        public static implicit operator decimal[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (decimal)p);
        }

        /// <summary>
        /// Performs a safe type cast operation from PrimitiveArray to bool array, handling null operands.
        /// </summary>
        public static implicit operator bool[](PrimitiveArray v)
        {
            if (v == null)
                return null;
            else
                return Array.ConvertAll((PrimitiveValue[])v.Value, p => (bool)p);
        }

        /// <summary>
        /// Operator that casts a PrimitiveArray object to an array of PrimitiveValue.
        /// </summary>
        public static implicit operator PrimitiveValue[](PrimitiveArray v)
        {
            // A null PrimitiveArray yields null. Otherwise the stored array is returned itself,
            // not a copy.
            return (PrimitiveValue[])v?.Value;
        }

        /// <summary>
        /// Implements the conversion from .NET primitive array types to PrimitiveArray.
        /// </summary>
        public static implicit operator PrimitiveArray(Array n)
        {
            // Type records the original element type, so callers can convert back to the matching
            // array type.
            PrimitiveArray a;
            switch (n)
            {
                // Each typed array is converted element by element into a new PrimitiveValue[]. An
                // empty array gives an empty PrimitiveArray.
                case sbyte[] b:
                    a = new PrimitiveArray(typeof(sbyte[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case short[] b:
                    a = new PrimitiveArray(typeof(short[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case int[] b:
                    a = new PrimitiveArray(typeof(int[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case long[] b:
                    a = new PrimitiveArray(typeof(long[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case byte[] b:
                    a = new PrimitiveArray(typeof(byte[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case ushort[] b:
                    a = new PrimitiveArray(typeof(ushort[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case uint[] b:
                    a = new PrimitiveArray(typeof(uint[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case ulong[] b:
                    a = new PrimitiveArray(typeof(ulong[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case string[] b:
                    a = new PrimitiveArray(typeof(string[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case float[] b:
                    a = new PrimitiveArray(typeof(float[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case double[] b:
                    a = new PrimitiveArray(typeof(double[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case decimal[] b:
                    a = new PrimitiveArray(typeof(decimal[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                case bool[] b:
                    a = new PrimitiveArray(typeof(bool[]), Array.ConvertAll(b, p => (PrimitiveValue)p));
                    break;
                // A PrimitiveValue[] is stored as it is, so later changes to it show through this
                // PrimitiveArray.
                case PrimitiveValue[] b:
                    a = new PrimitiveArray(typeof(PrimitiveValue[]), b);
                    break;
                default:
                    // Any other array type, such as char[], object[] or a multidimensional array,
                    // is rejected. A null input also ends up here.
                    throw new ArgumentException("Illegal array conversion!");
            }
            return a;
        }
    }
}
