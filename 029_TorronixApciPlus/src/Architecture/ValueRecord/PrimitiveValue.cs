/*
 * Wraps one boxed value together with the Type it is tagged as and a format provider, and gives it
 * value semantics across types. Implicit conversions let plain C# values flow in and out. Incoming
 * values capture the current culture's number format, and outgoing conversions and cross-type
 * equality convert with that stored provider. Equality first converts each side into the other's
 * type, then picks a string, floating-tolerance, integer or decimal comparison. Ordering operators
 * compare as decimal and fall back to double. Arithmetic also runs in decimal, CastDownIfPossible
 * picks the result type from the operand types, and an overflow or parse failure reruns the
 * operation in double.
 */
using System;
using System.Globalization;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// All three properties have private setters and are set only by the constructors, so an
    /// instance does not change after creation. Value must box exactly the type named by Type,
    /// because GetAsLong and GetAsDouble unbox with direct casts such as (Int32)Value, which throw
    /// InvalidCastException if, for example, an int is tagged as long.
    /// </summary>
    public sealed class PrimitiveValue : IEquatable< PrimitiveValue >
    {
        const double ulongExclusiveRangeAsDouble = 9223372036854775808.0; //first double outside long range
        const double ulongPositiveOverflowStartAsDouble = 18446744073709551616.0; //first double causing ulong overflow
        const double longNegativeValidRangeAsDouble = -9223372036854775808.0; //first double in range outside long range

        // in case of floating point comparison, the relative difference must be below this ratio
        const double doubleErrorToleranceRatio = 5e-04f;

        /// <summary>
        /// Every implicit conversion into PrimitiveValue uses this constructor. It snapshots the
        /// culture that is current at creation time, so the value keeps converting with that number
        /// format even after the thread culture changes.
        /// </summary>
        private PrimitiveValue(Type t, Object value)
        {
            Type = t;
            Value = value;
            FormatProvider = CultureInfo.CurrentCulture.NumberFormat;
        }

        /// <summary>
        /// Lets code in the same assembly choose the provider. The Type argument is not checked
        /// against value, so the caller must keep the two matching.
        /// </summary>
        internal PrimitiveValue(Type t, Object value, IFormatProvider formatProvider)
        {
            Type = t;
            Value = value;
            FormatProvider = formatProvider;
        }

        public Type Type { get; private set; }

        public Object Value { get; private set; }

        /// <summary>
        /// Used wherever Value is parsed or converted: in the ChangeType calls of Equals and in the
        /// outgoing implicit conversions, except those to string and DateTime, which use the
        /// current culture.
        /// </summary>
        public IFormatProvider FormatProvider { get; private set; }

        /// <summary>
        /// Booleans are lowercased, so true prints as "true" instead of the "True" that
        /// Convert.ToString yields; all values are formatted with the current culture, not
        /// FormatProvider.
        /// </summary>
        public override string ToString()
        {
            if (Value is bool) {
                return Convert.ToString(Value).ToLower();
            }

            return Convert.ToString(Value);
        }

        /// <summary>
        /// Unlike the parameterless overload, this one does not lowercase booleans.
        /// </summary>
        public string ToString(IFormatProvider formatProvider)
        {
            return Convert.ToString(Value, formatProvider);
        }

        /// <summary>
        /// operator == and Equals(object) both come through here, so they always use the tolerance
        /// comparison for floating values, never the string comparison.
        /// </summary>
        public bool Equals(PrimitiveValue other)
        {
            return Equals(other, false);
        }

        /// <summary>
        /// Any exception inside the try, including a failed conversion or a null other, makes the
        /// result false instead of propagating.
        /// </summary>
        public bool Equals(PrimitiveValue other, bool useStringComparison)
        {
            try
            {
                // Converting each value into the other's type first rejects pairs that cannot
                // represent each other. For example, ulong 9223372036854775808 into long throws
                // OverflowException, and the catch reports the pair as unequal.
                Object rhs = Convert.ChangeType(other.Value, Type, other.FormatProvider);
                Object lhs = Convert.ChangeType(Value, other.Type, FormatProvider);

                // Only reference-typed values such as a null string can carry null; a null cannot
                // be converted into a value type, so a null string against an int ends in the
                // catch.
                if (rhs == null && lhs == null)
                    return true;

                if (lhs == null || rhs == null)
                    return false;

                // When either side is a string, the texts are compared ignoring case. So "TRUE"
                // equals bool true (whose ToString() is "true") and "7" equals int 7, while "7.0"
                // against int 7 already fails in the ChangeType above.
                if (Type == typeof(string) || other.Type == typeof(string)) // result of two string values can not be cast back, because of "truebest" culture(cultureName="truebest")
                    return Value.ToString().Equals(other.ToString(), StringComparison.InvariantCultureIgnoreCase);

                // Once either side is float or double, an integer on the other side is compared
                // with the same relative tolerance.
                if (this.IsFloatingType() || other.IsFloatingType())
                {
                    // Each value's text must match the other value after conversion into this
                    // value's type, in both directions. For float 0.1f against double 0.1, the
                    // float widened to double prints with extra digits, so the pair fails here
                    // although it passes the tolerance comparison.
                    if (useStringComparison)
                    {
                        return ToString().Equals(Convert.ToString(rhs)) && other.ToString().Equals(Convert.ToString(lhs));
                    }
                    return FloatAndFloatEquality(other);
                }
                else if (this.IsIntegerType() && other.IsIntegerType())
                {
                    return IntegerAndIntegerEquality(other);
                }

                // Numeric pairs left at this point, such as decimal with decimal or decimal with
                // an integer, compare exactly as decimal.
                if (IsNumericType && other.IsNumericType)
                    return (decimal)this == (decimal)other;
                // Remaining pairs, such as two bools or two DateTimes, use the boxed value's own
                // Equals. Bool true and int 1 convert into each other but still differ here,
                // because a boxed bool equals only another bool.
                return Value.Equals(other.Value);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Compares the difference against the mean magnitude, so the allowed gap scales with the
        /// values. 1000.0 and 1000.4 differ by 0.4 over a mean of 1000.2, a ratio of about 0.0004,
        /// which is below the 5e-04 tolerance, so they count as equal. 1.0 and 1.001 give about
        /// 0.001 and do not. The tolerance is a float literal, so the bound is the float nearest
        /// 0.0005 widened to double.
        /// </summary>
        private bool FloatAndFloatEquality(PrimitiveValue other)
        {
            double difference = Math.Abs(GetAsDouble() - other.GetAsDouble());
            double average = (Math.Abs(GetAsDouble()) + Math.Abs(other.GetAsDouble())) / 2;
            // The mean of absolute values can only be near zero when both values are, so such
            // pairs are accepted whatever their signs.
            if (EqualityUtil.IsRegardedAsZero(average))
            {
                return true; // Prevent dividing by zero
            }
            return (difference / average) < doubleErrorToleranceRatio;
        }

        private bool FloatAndIntegerValueEquality(PrimitiveValue other)
        {
            if (GetAsDouble() >= ulongPositiveOverflowStartAsDouble || GetAsDouble() < longNegativeValidRangeAsDouble)
            {
                return false; // potential overflow and underflow check
            }

            //one value is bigger or equal to ulongExclusiveRangeAsDouble, meaning only ulong can contain this value, while the other can contain it only if it is ulong also
            if (GetAsDouble() >= ulongExclusiveRangeAsDouble != other.IsInUlongExclusiveRange())
            {
                return false;
            }

            if (GetAsDouble() >= ulongExclusiveRangeAsDouble && other.IsInUlongExclusiveRange()) //the other is also bigger than long.MaxValue
            {
                return GetAsULong() == other.GetAsULong();
            }

            return GetAsLong() == other.GetAsLong();
        }

        /// <summary>
        /// Called only when both sides are integer types. A value above long.MaxValue can exist
        /// only as a ulong. Two such values compare as boxed ulongs; everything else fits in long
        /// and compares there, so byte 5 and ulong 5 both become 5L and match.
        /// </summary>
        private bool IntegerAndIntegerEquality(PrimitiveValue other)
        {
            //one value is bigger than long.MaxValue, meaning only ulong can contain this value, while the other can contain it only if it is ulong also
            if (this.IsInUlongExclusiveRange() != other.IsInUlongExclusiveRange())
            {
                return false;
            }

            if (this.IsInUlongExclusiveRange() && other.IsInUlongExclusiveRange())
            {
                return Value.Equals(other.Value);
            }

            return GetAsLong() == other.GetAsLong();
        }

        private bool IsIntegerType()
        {
            return (Type == typeof(SByte) || Type == typeof(Byte) || Type == typeof(Int16) || Type == typeof(UInt16) ||
                    Type == typeof(Int32) || Type == typeof(UInt32) || Type == typeof(Int64) || Type == typeof(UInt64));
        }

        /// <summary>
        /// True only for a ulong holding 9223372036854775808 through 18446744073709551615, a range
        /// no other integer type reaches.
        /// </summary>
        private bool IsInUlongExclusiveRange()
        {
            return (Type == typeof(UInt64) && (UInt64)Value > Int64.MaxValue);
        }

        private bool IsFloatingType()
        {
            return (Type == typeof(Single) || Type == typeof(Double));
        }

        private UInt64 GetAsULong()
        {
            if (Type == typeof(UInt64))
            {
                return (UInt64)Value;
            }
            if (Type == typeof(Single))
            {
                return (UInt64)(Single)Value;
            }
            if (Type == typeof(Double))
            {
                return (UInt64)(Double)Value;
            }

            throw new FormatException("Not a ulong");
        }

        /// <summary>
        /// Widens each integer type to long by first unboxing with its exact type, since unboxing
        /// as any other type throws InvalidCastException. Floating values are truncated toward zero
        /// (2.9 gives 2) and large ulongs wrap, so callers rule those cases out first. Decimal,
        /// string, bool and DateTime throw FormatException.
        /// </summary>
        private Int64 GetAsLong()
        {
            switch (Type.GetTypeCode(Type))
            {
                case TypeCode.SByte:
                    return (SByte)Value;
                case TypeCode.Byte:
                    return (Byte)Value;
                case TypeCode.Int16:
                    return (Int16)Value;
                case TypeCode.UInt16:
                    return (UInt16)Value;
                case TypeCode.Int32:
                    return (Int32)Value;
                case TypeCode.UInt32:
                    return (UInt32)Value;
                case TypeCode.Int64:
                    return (Int64)Value;
                case TypeCode.UInt64:
                    return (Int64)(UInt64)Value;  // possible overflow, caller must check!
                case TypeCode.Single:
                    return (Int64)(float)Value; // possible rounding, caller must check
                case TypeCode.Double:
                    return (Int64)(double)Value; // possible rounding, caller mus check
                default:
                    throw new FormatException("Not convertible to long");
            }
        }

        /// <summary>
        /// Integers up to 2^53 convert exactly, and larger ones round to the nearest double. A
        /// ulong above long.MaxValue takes the unsigned branch so it stays positive instead of
        /// wrapping through GetAsLong. Decimal, string, bool and DateTime throw FormatException.
        /// </summary>
        private double GetAsDouble()
        {
            if (Type == typeof(Single))
                return (float)Value;
            if (Type == typeof(Double))
                return (Double)Value;
            if (IsIntegerType())
            {
                if (IsInUlongExclusiveRange()) //cast from ulong to double has no compilation error nor run-time exception and hence needs to be specially attend
                {
                    return (UInt64)Value; // impossible convert exception
                }
                return GetAsLong(); // impossible convert exception
            }
            throw new FormatException("Not convertible to double");
        }

        /// <summary>
        /// The overloaded != handles the null check by reference comparison, so a null or
        /// non-PrimitiveValue argument yields false without calling Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            PrimitiveValue v = obj as PrimitiveValue;
            return v != (PrimitiveValue)null && Equals(v);
        }

        /// <summary>
        /// Numeric values and numeric-looking strings hash to their double value modulo
        /// int.MaxValue, truncated, so int 7, double 7.0 and the string "7" all hash to 7. Bools
        /// and other strings hash their lowercased text, so "TRUE" and bool true share a hash as
        /// they do in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            try
            {
                if (Type == typeof(Boolean))
                {
                    return ((string)this).ToLower().GetHashCode();
                }
                else if (Type == typeof(String))
                {
                    double res;
                    // TryParse uses the current culture, while the cast below parses with
                    // FormatProvider. If only TryParse succeeds, the cast's FormatException sends
                    // the string to the text hash in the catch.
                    if (double.TryParse((string)Value, out res))
                        return (int)(((double)this) % int.MaxValue);
                }
                else if (IsNumericType)
                {
                    return (int)(((double)this) % Int32.MaxValue);
                }
                return ((string)this).ToLower().GetHashCode();
            }
            catch (OverflowException)
            {
                return (int)(((double)this) % Int32.MaxValue);
            }
            catch (FormatException)
            {
                return ((string)this).ToLower().GetHashCode();
            }
        }

        /// <summary>
        /// Every Type other than string, bool and DateTime counts as numeric, decimal included.
        /// Equals uses it to choose the decimal comparison and GetHashCode to choose the
        /// double-based hash.
        /// </summary>
        public bool IsNumericType
        {
            get
            {
                return !(Type == typeof(string) || Type == typeof(bool) || Type == typeof(DateTime));
            }
        }

        /// <summary>
        /// Shared by all instances; the Check calls in CastDownIfPossible report through it.
        /// </summary>
        static BothLogs log = new BothLogs(new DoubleLog(typeof(PrimitiveValue)));

        /// <summary>
        /// The operators convert their operands while building the arguments, so a failed
        /// conversion throws inside the operator's try before the lambda runs.
        /// </summary>
        static bool CompareByType<T>(Func<T, T, bool> op, T v1, T v2)
        {
            return op(v1, v2);
        }

        /// <summary>
        /// Binary and unary counterparts used by the arithmetic operators, which likewise convert
        /// the operands before the call.
        /// </summary>
        static T ComputeByType<T>(Func<T, T, T> op, T v1, T v2)
        {
            return op(v1, v2);
        }

        static T ComputeByType<T>(Func<T, T> op, T v1)
        {
            return op(v1);
        }

        /// <summary>
        /// Narrows a decimal result of arithmetic: it stays decimal if either operand was decimal,
        /// turns into double if either was floating point, stays as is for two strings, and
        /// otherwise becomes long when negative and ulong when not, truncated toward zero like
        /// integer division (7 / 2 gives 3, -7 / 2 gives -3).
        /// </summary>
        static PrimitiveValue CastDownIfPossible(PrimitiveValue value, Type t1, Type t2)
        {
            // value and t1 must be non-null, while t2 may be null, which the string branch
            // accepts. The operators already throw for bool and DateTime before calling here, so
            // those checks restate that precondition.
            Check.NotNull.Require(log, value, "value");
            Check.NotNull.Require(log, t1, "t1");
            Check.Require(log, t1 != typeof(Boolean), "t1", "bool not allowed");
            Check.Require(log, t2 != typeof(Boolean), "t2", "bool not allowed");
            Check.Require(log, t1 != typeof(DateTime), "t1", "DateTime not allowed");
            Check.Require(log, t2 != typeof(DateTime), "t2", "DateTime not allowed");

            // will have higher precision
            if (t1 == typeof(decimal) || t2 == typeof(decimal))
            {
                // The decimal result is returned unchanged, so int 1 + decimal 0.5m yields decimal
                // 1.5m.
                return value;
            }

            // need to convert to floating point
            if (t1 == typeof(float) || t1 == typeof(double) || t2 == typeof(float) || t2 == typeof(double))
            {
                try
                {
                    return ((double)value); // this casting ensures returned type to always be double (leave it as is)
                }
                catch (OverflowException) // if overflow, don't convert
                {
                    return value;
                }
            }

            // type is string
            if (t1 == typeof(string))
            {
                // if the second type is also not provided or is also a string
                if (t2 == null || t2 == typeof(string))
                {
                    // Two strings keep the decimal result, so "2" + "3" gives decimal 5, not the
                    // text "23".
                    return value;
                }
            }
            // for the default both bases signed and unsigned are checked
            if (value < 0)
            {
                // The < above compares against int 0 through this class's operator, that is, as
                // decimal. A negative result becomes long, so int 1 - int 3 gives long -2, and a
                // value below long.MinValue throws OverflowException here.
                return (long)(decimal)value;
            }

            // A non-negative result becomes ulong, so even int 3 - int 1 comes back as ulong 2.
            // Above ulong.MaxValue the cast throws OverflowException: for ulong.MaxValue + 1, the
            // calling operator catches it and redoes the sum in double, returning about 1.8447E19.
            return (ulong)(decimal)value;
        }

        /// <summary>
        /// Two null references are equal and a null never equals a value; otherwise this uses
        /// Equals, with the tolerance comparison for floating values.
        /// </summary>
        public static bool operator ==(PrimitiveValue v1, PrimitiveValue v2)
        {
            if (Object.ReferenceEquals(v1, null))
                if (Object.ReferenceEquals(v2, null))
                    return true;
                else
                    return false;

            if (Object.ReferenceEquals(v2, null))
                return false;

            return v1.Equals(v2);
        }

        public static bool operator !=(PrimitiveValue v1, PrimitiveValue v2)
        {
            return !(v1 == v2);
        }

        /// <summary>
        /// A null operand ranks below any value: null &lt; x is true and x &lt; null is false. With
        /// a DateTime on either side, the other side's text is parsed by Convert.ToDateTime.
        /// Otherwise both sides compare as decimal, and only when that conversion overflows (double
        /// 1e30) or fails to parse (the string "1e5", which decimal parsing rejects but double
        /// parsing accepts) is the comparison redone as double. A failure there propagates.
        /// </summary>
        public static bool operator <(PrimitiveValue v1, PrimitiveValue v2)
        {
            if (v1 == null && v2 == null) return false;
            if (v1 == null || v2 == null) return v1 == null;
            if (v1.Type == typeof(bool) || v2.Type == typeof(bool)) throw new FormatException("operator '<' not defined for bool");
            if (v1.Type == typeof(DateTime))
            {
                DateTime dt = Convert.ToDateTime(v2.ToString());
                return ((DateTime)v1) < dt;
            }
            else if (v2.Type == typeof(DateTime))
            {
                return Convert.ToDateTime(v1.ToString()) < (DateTime)v2;
            }
            try
            {
                return
                CompareByType<decimal>((decimal o1, decimal o2) =>
                {
                    return o1 < o2;
                },
                (decimal)v1,
                (decimal)v2);
            }
            catch (OverflowException)
            {
                return
                    CompareByType<double>((double o1, double o2) =>
                    {
                        return o1 < o2;
                    },
                    (double)v1,
                    (double)v2);
            }
            catch (FormatException)
            {
                return
                    CompareByType<double>((double o1, double o2) =>
                    {
                        return o1 < o2;
                    },
                    (double)v1,
                    (double)v2);
            }
        }

        /// <summary>
        /// Follows the same scheme as &lt;, with null ranking lowest, so x &gt; null is true and
        /// two nulls give false.
        /// </summary>
        public static bool operator >(PrimitiveValue v1, PrimitiveValue v2)
        {
            if (v1 == null && v2 == null) return false;
            if (v1 == null || v2 == null) return v2 == null;
            if (v1.Type == typeof(bool) || v2.Type == typeof(bool)) throw new FormatException("operator '>' not defined for bool");
            if (v1.Type == typeof(DateTime))
            {
                DateTime dt = Convert.ToDateTime(v2.ToString());
                return ((DateTime)v1) > dt;
            }
            else if (v2.Type == typeof(DateTime))
            {
                return Convert.ToDateTime(v1.ToString()) > (DateTime)v2;
            }
            try
            {
                return
                CompareByType<decimal>((decimal o1, decimal o2) =>
                {
                    return o1 > o2;
                },
                (decimal)v1,
                (decimal)v2);
            }
            catch (OverflowException)
            {
                return
                    CompareByType<double>((double o1, double o2) =>
                    {
                        return o1 > o2;
                    },
                    (double)v1,
                    (double)v2);
            }
            catch (FormatException)
            {
                return
                    CompareByType<double>((double o1, double o2) =>
                    {
                        return o1 > o2;
                    },
                    (double)v1,
                    (double)v2);
            }
        }

        /// <summary>
        /// Unlike &lt;, two nulls give true because they are equal, and a null left side is &lt;=
        /// anything. Otherwise this follows the same DateTime, decimal and double path.
        /// </summary>
        public static bool operator <=(PrimitiveValue v1, PrimitiveValue v2)
        {
            if (v1 == null || v2 == null) return v1 == null;
            if (v1.Type == typeof(bool) || v2.Type == typeof(bool)) throw new FormatException("operator '<=' not defined for bool");
            if (v1.Type == typeof(DateTime))
            {
                DateTime dt = Convert.ToDateTime(v2.ToString());
                return ((DateTime)v1) <= dt;
            }
            else if (v2.Type == typeof(DateTime))
            {
                return Convert.ToDateTime(v1.ToString()) <= (DateTime)v2;
            }
            try
            {
                return
                CompareByType<decimal>((decimal o1, decimal o2) =>
                {
                    return o1 <= o2;
                },
                (decimal)v1,
                (decimal)v2);
            }
            catch (OverflowException)
            {
                return
                    CompareByType<double>((double o1, double o2) =>
                    {
                        return o1 <= o2;
                    },
                    (double)v1,
                    (double)v2);
            }
            catch (FormatException)
            {
                return
                    CompareByType<double>((double o1, double o2) =>
                    {
                        return o1 <= o2;
                    },
                    (double)v1,
                    (double)v2);
            }
        }

        /// <summary>
        /// Two nulls or a null right side give true, and a null left side against a value gives
        /// false. Otherwise this follows the same DateTime, decimal and double path.
        /// </summary>
        public static bool operator >=(PrimitiveValue v1, PrimitiveValue v2)
        {
            if (v1 == null || v2 == null) return v2 == null;
            if (v1.Type == typeof(bool) || v2.Type == typeof(bool)) throw new FormatException("operator '>=' not defined for bool");
            if (v1.Type == typeof(DateTime))
            {
                DateTime dt = Convert.ToDateTime(v2.ToString());
                return ((DateTime)v1) >= dt;
            }
            else if (v2.Type == typeof(DateTime))
            {
                return Convert.ToDateTime(v1.ToString()) >= (DateTime)v2;
            }
            try
            {
                return
                CompareByType<decimal>((decimal o1, decimal o2) =>
                {
                    return o1 >= o2;
                },
                (decimal)v1,
                (decimal)v2);
            }
            catch (OverflowException)
            {
                return
                    CompareByType<double>((double o1, double o2) =>
                    {
                        return o1 >= o2;
                    },
                    (double)v1,
                    (double)v2);
            }
            catch (FormatException)
            {
                return
                    CompareByType<double>((double o1, double o2) =>
                    {
                        return o1 >= o2;
                    },
                    (double)v1,
                    (double)v2);
            }
        }

        /// <summary>
        /// Both operands go through decimal, so integer sums keep full precision.
        /// CastDownIfPossible then picks the result type from the two original types: int + int
        /// gives ulong or long, and anything with float or double gives double. A decimal overflow,
        /// as for double 1e30 + 1, or a string decimal cannot parse, such as "1e5", reruns the sum
        /// in double and returns a double.
        /// </summary>
        public static PrimitiveValue operator +(PrimitiveValue v1, PrimitiveValue v2)
        {
            if (v1 == null || v2 == null) throw new NullReferenceException("operator '+' not defined for null values");
            if (v1.Type == typeof(bool) || v2.Type == typeof(bool)) throw new FormatException("operator '+' not defined for bool");
            if (v1.Type == typeof(DateTime) || v2.Type == typeof(DateTime)) throw new FormatException("operator '+' not defined for DateTime");
            try
            {
                // decimal ensures the highest precision whatever happens
                return CastDownIfPossible(
                    ComputeByType<decimal>((decimal o1, decimal o2) =>
                    {
                        return o1 + o2;
                    },
                    (decimal)v1,
                    (decimal)v2),
                    v1.Type,
                    v2.Type);
            }
            catch (OverflowException)
            {
                return
                    ComputeByType<double>((double o1, double o2) =>
                    {
                        return o1 + o2;
                    },
                    (double)v1,
                    (double)v2);
            }
            catch (FormatException)
            {
                return ComputeByType<double>((double o1, double o2) =>
                {
                    return o1 + o2;

                },
                (double)v1,
                (double)v2);
            }
        }

        /// <summary>
        /// Negation can change the type: int 5 becomes long -5, uint 0 becomes ulong 0, and float
        /// or double becomes double. Both type arguments are v1.Type, so a string operand such as
        /// "4" yields decimal -4.
        /// </summary>
        public static PrimitiveValue operator -(PrimitiveValue v1)
        {
            if (v1 == null) throw new NullReferenceException("operator '-' not defined for null values");
            if (v1.Type == typeof(bool)) throw new FormatException("operator '-' not defined for bool");
            if (v1.Type == typeof(DateTime)) throw new FormatException("operator '-' not defined for DateTime");
            try
            {
                // decimal ensures the highest precision whatever happens
                return CastDownIfPossible(
                    ComputeByType<decimal>((decimal o1) =>
                    {
                        return (-o1);
                    },
                    (decimal)v1),
                    v1.Type,
                    v1.Type);
            }
            catch (OverflowException)
            {
                return
                    ComputeByType<double>((double o1) =>
                    {
                        return (-o1);
                    },
                    (double)v1);
            }
            catch (FormatException)
            {
                return ComputeByType<double>((double o1) =>
                {
                    return (-o1);

                },
                (double)v1);
            }
        }

        /// <summary>
        /// Same path as +. Because CastDownIfPossible chooses the type by sign, uint 5 - uint 7
        /// gives long -2 instead of wrapping.
        /// </summary>
        public static PrimitiveValue operator -(PrimitiveValue v1, PrimitiveValue v2)
        {
            if (v1 == null || v2 == null) throw new NullReferenceException("operator '-' not defined for null values");
            if (v1.Type == typeof(bool) || v2.Type == typeof(bool)) throw new FormatException("operator '-' not defined for bool");
            if (v1.Type == typeof(DateTime) || v2.Type == typeof(DateTime)) throw new FormatException("operator '-' not defined for DateTime");
            try
            {
                // decimal ensures the highest precision whatever happens
                return CastDownIfPossible(
                    ComputeByType<decimal>((decimal o1, decimal o2) =>
                    {
                        return o1 - o2;
                    },
                    (decimal)v1,
                    (decimal)v2),
                    v1.Type,
                    v2.Type);
            }
            catch (OverflowException)
            {
                return
                    ComputeByType<double>((double o1, double o2) =>
                    {
                        return o1 - o2;
                    },
                    (double)v1,
                    (double)v2);
            }
            catch (FormatException)
            {
                return ComputeByType<double>((double o1, double o2) =>
                {
                    return o1 - o2;

                },
                (double)v1,
                (double)v2);
            }
        }

        /// <summary>
        /// Same path as +. long.MaxValue * 3 fits in decimal but exceeds ulong, so
        /// CastDownIfPossible throws and the product is redone in double. long.MaxValue *
        /// long.MaxValue already overflows the decimal multiplication and takes the same fallback.
        /// </summary>
        public static PrimitiveValue operator *(PrimitiveValue v1, PrimitiveValue v2)
        {
            if (v1 == null || v2 == null) throw new NullReferenceException("operator '*' not defined for null values");
            if (v1.Type == typeof(bool) || v2.Type == typeof(bool)) throw new FormatException("operator '*' not defined for bool");
            if (v1.Type == typeof(DateTime) || v2.Type == typeof(DateTime)) throw new FormatException("operator '*' not defined for DateTime");
            try
            {
                // decimal ensures the highest precision whatever happens
                return CastDownIfPossible(
                    ComputeByType<decimal>((decimal o1, decimal o2) =>
                    {
                        return o1 * o2;
                    },
                    (decimal)v1,
                    (decimal)v2),
                    v1.Type,
                    v2.Type);
            }
            catch (OverflowException)
            {
                return
                    ComputeByType<double>((double o1, double o2) =>
                    {
                        return o1 * o2;
                    },
                    (double)v1,
                    (double)v2);
            }
            catch (FormatException)
            {
                return ComputeByType<double>((double o1, double o2) =>
                {
                    return o1 * o2;

                },
                (double)v1,
                (double)v2);
            }
        }

        /// <summary>
        /// Decimal division keeps the fraction until CastDownIfPossible truncates it for integer
        /// operands. A zero divisor throws DivideByZeroException from decimal division, even for
        /// float operands, and neither catch handles it, so it reaches the caller.
        /// </summary>
        public static PrimitiveValue operator /(PrimitiveValue v1, PrimitiveValue v2)
        {
            if (v1 == null || v2 == null) throw new NullReferenceException("operator '/' not defined for null values");
            if (v1.Type == typeof(bool) || v2.Type == typeof(bool)) throw new FormatException("operator '/' not defined for bool");
            if (v1.Type == typeof(DateTime) || v2.Type == typeof(DateTime)) throw new FormatException("operator '/' not defined for DateTime");
            try
            {
                // decimal ensures the highest precision whatever happens
                return CastDownIfPossible(
                    ComputeByType<decimal>((decimal o1, decimal o2) =>
                    {
                        return o1 / o2;
                    },
                    (decimal)v1,
                    (decimal)v2),
                    v1.Type,
                    v2.Type);
            }
            catch (OverflowException)
            {
                return
                    ComputeByType<double>((double o1, double o2) =>
                    {
                        return o1 / o2;
                    },
                    (double)v1,
                    (double)v2);
            }
            catch (FormatException)
            {
                return ComputeByType<double>((double o1, double o2) =>
                {
                    return o1 / o2;

                },
                (double)v1,
                (double)v2);
            }
        }

        /// <summary>
        /// Each outgoing numeric conversion uses Convert with the stored FormatProvider.
        /// Out-of-range values throw OverflowException instead of wrapping (int 300 to sbyte), and
        /// floating values convert to integer types by rounding half to even, so double 2.5 gives 2
        /// and 3.5 gives 4.
        /// </summary>
        public static implicit operator sbyte(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToSByte(value.Value, value.FormatProvider);
        }

        public static implicit operator short(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToInt16(value.Value, value.FormatProvider);
        }

        public static implicit operator int(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToInt32(value.Value, value.FormatProvider);
        }

        public static implicit operator long(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToInt64(value.Value, value.FormatProvider);
        }

        public static implicit operator byte(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToByte(value.Value, value.FormatProvider);
        }

        public static implicit operator ushort(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToUInt16(value.Value, value.FormatProvider);
        }

        public static implicit operator uint(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToUInt32(value.Value, value.FormatProvider);
        }

        public static implicit operator ulong(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToUInt64(value.Value, value.FormatProvider);
        }

        /// <summary>
        /// Uses the current culture, not FormatProvider, and unlike ToString() does not lowercase
        /// booleans.
        /// </summary>
        public static implicit operator string(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToString(value.Value);
        }

        public static implicit operator float(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToSingle(value.Value, value.FormatProvider);
        }

        public static implicit operator double(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToDouble(value.Value, value.FormatProvider);
        }

        public static implicit operator decimal(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToDecimal(value.Value, value.FormatProvider);
        }

        /// <summary>
        /// Strings "true" and "false" in any case are accepted, and numbers convert as nonzero
        /// true, zero false.
        /// </summary>
        public static implicit operator bool(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToBoolean(value.Value, value.FormatProvider);
        }

        /// <summary>
        /// Strings are parsed with the current culture. The comparison operators use this
        /// conversion for their DateTime operands.
        /// </summary>
        public static implicit operator DateTime(PrimitiveValue value)
        {
            if (value == null) throw new NullReferenceException("Null value not allowed!");
            return Convert.ToDateTime(value.Value);
        }

        /// <summary>
        /// Each incoming conversion tags the value with its exact C# type and the current culture's
        /// number format, keeping Value and Type in step as GetAsLong and GetAsDouble require.
        /// </summary>
        public static implicit operator PrimitiveValue(sbyte value)
        {
            return new PrimitiveValue(typeof(sbyte), value);
        }

        public static implicit operator PrimitiveValue(short value)
        {
            return new PrimitiveValue(typeof(short), value);
        }

        public static implicit operator PrimitiveValue(int value)
        {
            return new PrimitiveValue(typeof(int), value);
        }

        public static implicit operator PrimitiveValue(long value)
        {
            return new PrimitiveValue(typeof(long), value);
        }

        public static implicit operator PrimitiveValue(byte value)
        {
            return new PrimitiveValue(typeof(byte), value);
        }

        public static implicit operator PrimitiveValue(ushort value)
        {
            return new PrimitiveValue(typeof(ushort), value);
        }

        public static implicit operator PrimitiveValue(uint value)
        {
            return new PrimitiveValue(typeof(uint), value);
        }

        public static implicit operator PrimitiveValue(ulong value)
        {
            return new PrimitiveValue(typeof(ulong), value);
        }

        /// <summary>
        /// A null string gives a value whose Value is null; two such values are equal under Equals.
        /// </summary>
        public static implicit operator PrimitiveValue(string value)
        {
            return new PrimitiveValue(typeof(string), value);
        }

        public static implicit operator PrimitiveValue(float value)
        {
            return new PrimitiveValue(typeof(float), value);
        }

        public static implicit operator PrimitiveValue(double value)
        {
            return new PrimitiveValue(typeof(double), value);
        }

        /// <summary>
        /// A decimal keeps its type, so any arithmetic with it stays decimal through
        /// CastDownIfPossible.
        /// </summary>
        public static implicit operator PrimitiveValue(decimal value)
        {
            return new PrimitiveValue(typeof(decimal), value);
        }

        public static implicit operator PrimitiveValue(bool value)
        {
            return new PrimitiveValue(typeof(bool), value);
        }

        public static implicit operator PrimitiveValue(DateTime value)
        {
            return new PrimitiveValue(typeof(DateTime), value);
        }
    }
}
