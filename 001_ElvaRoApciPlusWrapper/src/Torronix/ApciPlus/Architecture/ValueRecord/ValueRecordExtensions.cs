/*
 * Copies values from wrapper domain records into APCI plus value records. SetValue picks a branch
 * from the APCI record's runtime type first and the wrapper's type second, writes into the APCI
 * record in place and returns that same record. Struct, bitfield, array and axis records handle
 * their members one at a time: members are matched by key ignoring case or by index, and each
 * member goes back through SetValue. A type pair that no branch handles ends in an
 * ArgumentOutOfRangeException. The string overload of SetValue parses text according to the
 * record's primitive data type.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using DomainIValueRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord;
using DomainIBitFieldRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBitFieldRecord;
using DomainBoolRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBoolRecord;
using DomainIEnumRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IEnumRecord;
using DomainIStringRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IStringRecord;
using DomainIScalarRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IScalarRecord;
using DomainIArrayRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IArrayRecord;
using DomainIBlobRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBlobRecord;
using DomainIStructRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IStructRecord;
using DomainIMatrixRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IMatrixRecord;
using DomainIAxisRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IAxisRecord;
using DomainIMatrixDimensionRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IMatrixDimensionRecord;
using DomainIMatrixDimensionLeafRecord = ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IMatrixDimensionLeafRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord;

public static class ValueRecordExtensions
{
    /// <summary>Sets the APCI plus defined type.</summary>
    /// <param name="apciValueRecord">Type of the apci value record.</param>
    /// <param name="wrapperValueRecord">The wrapper value record.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public static IValueRecord? SetValue(this IValueRecord apciValueRecord, DomainIValueRecord wrapperValueRecord)
    {
        // If either record is null, null is returned and nothing is written.
        if (wrapperValueRecord == null || apciValueRecord == null)
        {
            return null;
        }

        // The checks run in a fixed order, so an APCI record that implements several interfaces
        // takes the first branch whose wrapper type also fits. If the wrapper type does not fit,
        // control falls through to the later checks.
        if (apciValueRecord is IStringRecord stringRecord)
        {
            if (wrapperValueRecord is DomainIStringRecord stringValue)
            {
                // A null wrapper value yields a null string, which the string overload ignores, so
                // the record comes back unchanged.
                var value = stringValue.Value?.Value?.ToString();

                stringRecord.SetValue(value!);

                return stringRecord;
            }
        }

        if (apciValueRecord is IScalarRecord scalarRecord)
        {
            if (wrapperValueRecord is DomainIScalarRecord domainScalarRecord)
            {
                // The value is converted according to the wrapper value's exact CLR type. A type
                // outside the supported list throws.
                scalarRecord.Value = ConvertFromWrapperToApciPrimitiveValue(domainScalarRecord);
                return scalarRecord;
            }
            else if (wrapperValueRecord is DomainBoolRecord domainBoolRecord)
            {
                scalarRecord.Value = ConvertFromWrapperToApciPrimitiveValue(domainBoolRecord);
                return scalarRecord;
            }
            else if (wrapperValueRecord is DomainIStringRecord domainStringRecord)
            {
                // The text must parse as a double. For example, "2.5" stores 2.5, and "abc" throws
                // an ArgumentException.
                scalarRecord.Value = ConvertFromWrapperToApciPrimitiveValue(domainStringRecord);
                return scalarRecord;
            }
        }

        if (apciValueRecord is IBlobRecord blobRecord)
        {
            if (wrapperValueRecord is DomainIBlobRecord blobWrapper)
            {
                blobRecord.Bytes = blobWrapper.Bytes;

                return blobRecord;
            }
            else if (wrapperValueRecord is DomainIStringRecord blobStringWrapper)
            {
                // The text is decoded as Base64 when it is valid Base64, and otherwise its UTF-8
                // bytes are stored.
                return ConvertFromWrapperToApciBlobValue(blobRecord, blobStringWrapper);
            }
        }

        if (apciValueRecord is IBoolRecord boolRecord)
        {
            if (wrapperValueRecord is DomainBoolRecord domainbool)
            {
                boolRecord.Value = (PrimitiveValue)(bool)domainbool.Value.Value;
                return boolRecord;
            }
        }

        if (apciValueRecord is IArrayRecord arrayRecord)
        {
            if (wrapperValueRecord is DomainIArrayRecord arrayRecordWrapper)
            {
                return ConvertFromWrapperToApciArrayValue(arrayRecord, arrayRecordWrapper);
            }
        }

        if (apciValueRecord is IStructRecord structRecord)
        {
            if (wrapperValueRecord is DomainIStructRecord structRecordWrapper)
            {
                return ConvertFromWrapperToApciStructValue(structRecord, structRecordWrapper);
            }
            else if (wrapperValueRecord is DomainIBitFieldRecord bitFieldRecordWrapper)
            {
                return ConvertFromWrapperToApciStructValue(structRecord, bitFieldRecordWrapper);
            }
        }

        if (apciValueRecord is IBitFieldRecord bitFieldRecord)
        {
            if (wrapperValueRecord is DomainIBitFieldRecord bitFieldRecordWrapper)
            {
                return ConvertFromWrapperToApciBitFieldValue(bitFieldRecord, bitFieldRecordWrapper);
            }
            else if (wrapperValueRecord is DomainIStructRecord domainStructRecord)
            {
                return ConvertFromWrapperToApciBitFieldValue(bitFieldRecord, domainStructRecord);
            }
        }

        if (apciValueRecord is IEnumRecord enumRecord)
        {
            if (wrapperValueRecord is DomainIEnumRecord enumRecordWrapper)
            {
                enumRecord.Value = (PrimitiveValue)(long)enumRecordWrapper.Value.Value;
                return enumRecord;
            }
            else if (wrapperValueRecord is DomainIScalarRecord numValueRecordWrapper)
            {
                // A scalar wrapper is first converted to a primitive value by its CLR type and is
                // then narrowed to a long for the enum.
                enumRecord.Value = (PrimitiveValue)(long)ConvertFromWrapperToApciPrimitiveValue(numValueRecordWrapper);
                return enumRecord;
            }
            else if (wrapperValueRecord is DomainIStringRecord stringEnumWrapper)
            {
                // A string wrapper is looked up by enum identifier rather than parsed as a number.
                return ConvertFromWrapperToApciEnumValue(enumRecord, stringEnumWrapper);
            }
            else if (wrapperValueRecord is DomainIBitFieldRecord bitFieldRecordWrapper)
            {
                // The whole BitField value of the wrapper becomes the enum value.
                enumRecord.Value = (PrimitiveValue)(long)bitFieldRecordWrapper.BitField;
                return enumRecord;
            }
        }

        if (apciValueRecord is IMatrixRecord matrixRecord)
        {
            // Any wrapper type is accepted here. A wrapper that is neither a dimension nor a leaf
            // record leaves the matrix unchanged, and the method does not throw.
            SetMatrixValue(matrixRecord, wrapperValueRecord);

            return matrixRecord;
        }

        if (apciValueRecord is IAxisRecord axisRecord)
        {
            //  Axis rec.
            if (wrapperValueRecord is DomainIAxisRecord domainAxisRecord)
            {
                return ConvertFromWrapperToApciAxisValue(axisRecord, domainAxisRecord);
            }
        }

        // Reached when no branch handled the pair, including when the APCI type matched but the
        // wrapper type did not. Data carries both full type names for diagnosis.
        throw new ArgumentOutOfRangeException(nameof(apciValueRecord))
        {
            Data =
            {
                ["ApciType"] = apciValueRecord.GetType().FullName,
                ["WrapperType"] = wrapperValueRecord.GetType().FullName
            }
        };
    }

    private static IValueRecord ConvertFromWrapperToApciBlobValue(IBlobRecord apciBlobRecord, DomainIStringRecord domainStringRecord)
    {
        var serialized = domainStringRecord.Value?.Value?.ToString();

        // A null or empty string clears the blob to an empty byte array.
        if (string.IsNullOrEmpty(serialized))
        {
            apciBlobRecord.Bytes = [];
            return apciBlobRecord;
        }

        // Any string that is valid Base64 is decoded, even if it was meant as plain text. For
        // example, "AQI=" becomes the bytes 1 and 2, while "hello" is not valid Base64 and falls
        // through to UTF-8.
        if (TryDecodeBase64(serialized, out var decoded))
        {
            apciBlobRecord.Bytes = decoded;
            return apciBlobRecord;
        }

        // Fallback for values that are not Base64 encoded.
        apciBlobRecord.Bytes = System.Text.Encoding.UTF8.GetBytes(serialized);
        return apciBlobRecord;
    }

    private static bool TryDecodeBase64(string input, out byte[] result)
    {
        // On every failure path the out value is an empty array rather than null.
        result = [];

        // Whitespace-only input is rejected before decoding is tried.
        if (string.IsNullOrWhiteSpace(input))
        {
            return false;
        }

        try
        {
            result = Convert.FromBase64String(input);
            return true;
        }
        catch (FormatException)
        {
            return false;
        }
    }

    /// <summary>
    /// Identifiers are compared ignoring case, so "ON" matches "on".
    /// </summary>
    private static IValueRecord ConvertFromWrapperToApciEnumValue(IEnumRecord apciEnumRecord, DomainIStringRecord domainStringRecord)
    {
        var domainValue = domainStringRecord.Value?.Value?.ToString();

        //  get matching apcivalue
        var apcivalue = apciEnumRecord.EnumValuesByIdentifier
                                        .Where(i => i.Key.Equals(domainValue, StringComparison.OrdinalIgnoreCase))
                                        .Select(i => i.Value)
                                        .First();

        apciEnumRecord.Value = apcivalue;
        return apciEnumRecord;
    }

    private static IValueRecord? ConvertFromWrapperToApciBitFieldValue(IBitFieldRecord apciBitFieldRecord, DomainIStructRecord domainStructRecord)
    {
        // A null or memberless wrapper struct leaves the bitfield as it was.
        if (domainStructRecord is null)
        {
            return apciBitFieldRecord;
        }

        if (domainStructRecord.Members.IsNullOrEmpty())
        {
            return apciBitFieldRecord;
        }

        // Only APCI members whose key also appears in the wrapper, ignoring case, are updated. The
        // other APCI members keep their values, and wrapper-only keys are ignored.
        var apciVal = apciBitFieldRecord.Members
                    .Where(item => domainStructRecord.Members.Keys.Any(x => item.Key.Equals(x, StringComparison.OrdinalIgnoreCase)))
                    .ToList();

        foreach (var apciItem in apciVal)
        {
            // First cannot fail here because the filter above guarantees a match. If the wrapper
            // holds keys that differ only in case, the first one wins.
            var val = domainStructRecord.Members.Where(x => x.Key.Equals(apciItem.Key, StringComparison.OrdinalIgnoreCase))
                                            .First()
                                            .Value?.ValueRecord;

            // A member with no value record is skipped, and any other value is handed to the
            // member's enum record through SetValue.
            if (val != null)
            {
                apciItem.Value.EnumRecord.SetValue(val);
            }
        }

        return apciBitFieldRecord;
    }

    private static IValueRecord ConvertFromWrapperToApciBitFieldValue(IBitFieldRecord apciBitFieldRecord, DomainIBitFieldRecord domainBitFieldRecord)
    {
        // Unlike the struct overload, this one has no guard for null or empty members.
        var apciVal = apciBitFieldRecord.Members
                    .Where(item => domainBitFieldRecord.Members.Keys.Any(x => item.Key.Equals(x, StringComparison.OrdinalIgnoreCase)))
                    .ToList();

        foreach (var apciItem in apciVal)
        {
            // A null anywhere along the member, enum record or value chain gives null, and that
            // member is skipped.
            var val = domainBitFieldRecord.Members.Where(x => x.Key.Equals(apciItem.Key, StringComparison.OrdinalIgnoreCase))
                                            .First()
                                            .Value?.EnumRecord?.Value?.Value;

            if (val != null)
            {
                // The boxed enum value is converted to long, as in the enum branch above.
                apciItem.Value.EnumRecord.Value = (PrimitiveValue)Convert.ToInt64(val);
            }
        }

        return apciBitFieldRecord;
    }

    private static IValueRecord ConvertFromWrapperToApciStructValue(IStructRecord apciStructRecord, DomainIBitFieldRecord domainBitFieldRecord)
    {
        // Members are matched by key ignoring case, as in the bitfield overloads. Each matched
        // wrapper member's value record goes through SetValue into the APCI member.
        var apciVal = apciStructRecord.Members
            .Where(item => domainBitFieldRecord.Members.Keys.Any(x => item.Key.Equals(x, StringComparison.OrdinalIgnoreCase)))
            .ToList();

        foreach (var apciMember in apciVal)
        {
            var val = domainBitFieldRecord.Members.Where(x => x.Key.Equals(apciMember.Key, StringComparison.OrdinalIgnoreCase))
                                            .First()
                                            .Value;

            if (val != null)
            {
                apciMember.Value.ValueRecord.SetValue(val.ValueRecord);
            }
        }

        return apciStructRecord;
    }

    private static IValueRecord ConvertFromWrapperToApciStructValue(IStructRecord apciStructRecord, DomainIStructRecord domainStructRecord)
    {
        // Unmatched APCI members keep their values, and wrapper members without an APCI
        // counterpart are ignored.
        var apciVal = apciStructRecord.Members
            .Where(item => domainStructRecord.Members.Keys.Any(x => item.Key.Equals(x, StringComparison.OrdinalIgnoreCase)))
            .ToList();

        foreach (var apciMember in apciVal)
        {
            var val = domainStructRecord.Members.Where(x => x.Key.Equals(apciMember.Key, StringComparison.OrdinalIgnoreCase))
                                            .First()
                                            .Value;

            if (val != null)
            {
                apciMember.Value.ValueRecord.SetValue(val.ValueRecord);
            }
        }

        return apciStructRecord;
    }

    private static IValueRecord ConvertFromWrapperToApciAxisValue(IAxisRecord apciAxisRecord, DomainIAxisRecord domainAxisRecord)
    {
        // The APCI axis Size sets the loop count, so the wrapper must hold at least Size members
        // at matching indexes.
        for (var i = 0; i < apciAxisRecord.Size; i++)
        {
            var axisMenber = domainAxisRecord.Members[i];

            apciAxisRecord[i].SetValue(axisMenber);
        }

        return apciAxisRecord;
    }

    private static IValueRecord ConvertFromWrapperToApciArrayValue(IArrayRecord apciArrayRecord, DomainIArrayRecord domainArrayRecord)
    {
        // The loop runs over the APCI array's Size and reads the wrapper member at the same index.
        // Any extra wrapper members are ignored.
        for (var i = 0; i < apciArrayRecord.Size; i++)
        {
            var apciArrMenber = apciArrayRecord[i];
            var domainArrayMenber = domainArrayRecord.Members[i];
            apciArrMenber.SetValue(domainArrayMenber);
        }

        return apciArrayRecord;
    }

    /// <summary>Sets the value.</summary>
    /// <param name="record">The record.</param>
    /// <param name="value">The value.</param>
    public static void SetValue(this IStringRecord record, string value)
    {
        // A null record or a null string leaves the record unchanged.
        if (record == null)
        {
            return;
        }

        if (value == null)
        {
            return;
        }

        // Text is converted with the Convert methods for the record's declared type. For example,
        // "300" for uInt8 throws an OverflowException, and "12x" throws a FormatException.
        switch (record.PrimitiveDataType)
        {
            case PrimitiveDataType.uInt8:
                record.Value = (PrimitiveValue)Convert.ToByte(value);
                return;
            case PrimitiveDataType.uInt16:
                record.Value = (PrimitiveValue)Convert.ToUInt16(value);
                return;
            case PrimitiveDataType.uInt32:
                record.Value = (PrimitiveValue)Convert.ToUInt32(value);
                return;
            case PrimitiveDataType.uInt64:
                record.Value = (PrimitiveValue)Convert.ToUInt64(value);
                return;
            case PrimitiveDataType.sInt8:
                record.Value = (PrimitiveValue)Convert.ToSByte(value);
                return;
            case PrimitiveDataType.sInt16:
                record.Value = (PrimitiveValue)Convert.ToInt16(value);
                return;
            case PrimitiveDataType.sInt32:
                record.Value = (PrimitiveValue)Convert.ToInt32(value);
                return;
            case PrimitiveDataType.sInt64:
                record.Value = (PrimitiveValue)Convert.ToInt64(value);
                return;
            case PrimitiveDataType.float32:
                record.Value = (PrimitiveValue)Convert.ToSingle(value);
                return;
            case PrimitiveDataType.float64:
                record.Value = (PrimitiveValue)Convert.ToDouble(value);
                return;
            case PrimitiveDataType.DateTime:
                record.Value = (PrimitiveValue)Convert.ToDateTime(value);
                return;
            // Boolean records are left unchanged by string input.
            case PrimitiveDataType.boolean:
                break;
            default:
                // Any other data type stores the text itself.
                record.Value = (PrimitiveValue)value;
                break;
        }
    }

    private static void SetMatrixValue(IMatrixRecord apciMatrixRecord, DomainIValueRecord wrapperValueRecord)
    {
        // The wrapper's subtype decides which APCI matrix interface the record is cast to. The
        // APCI record must implement that interface, or the cast throws.
        switch (wrapperValueRecord)
        {
            case DomainIMatrixDimensionRecord domainMatrixDimensionRecord:
                {
                    foreach (var member in domainMatrixDimensionRecord.Members)
                    {
                        // The index is found by searching a fresh list for each member. Members
                        // that compare equal all resolve to the first matching position.
                        var i = domainMatrixDimensionRecord.Members.ToList().IndexOf(member);
                        ((IMatrixDimensionRecord)apciMatrixRecord)[i].SetValue(member);
                    }

                    break;
                }
            case DomainIMatrixDimensionLeafRecord domainMatrixDimensionLeafRecord:
                {
                    foreach (var member in domainMatrixDimensionLeafRecord.Members)
                    {
                        var i = domainMatrixDimensionLeafRecord.Members.ToList().IndexOf(member);

                        ((IMatrixDimensionLeafRecord)apciMatrixRecord)[i].SetValue(member);
                    }

                    break;
                }
        }
    }

    /// <summary>Converts from wrapper to APCI primitive value.</summary>
    /// <param name="wrapperValueRecord">The domain value record.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private static PrimitiveValue ConvertFromWrapperToApciPrimitiveValue(DomainIValueRecord wrapperValueRecord)
    {
        // The wrapper's subtype chooses the conversion. Wrappers that fit no case, or a bool
        // record whose Type is not bool, end in the ArgumentException below.
        switch (wrapperValueRecord)
        {
            case DomainIScalarRecord scalarRecord:
                {
                    // The match is on the exact CLR type, so the order of the checks below does
                    // not matter. A type such as decimal reaches the throw.
                    var type = scalarRecord.Value.Type;

                    if (type == typeof(sbyte))
                    {
                        return (PrimitiveValue)(sbyte)scalarRecord.Value.Value;
                    }

                    if (type == typeof(byte))
                    {
                        return (PrimitiveValue)(byte)scalarRecord.Value.Value;
                    }

                    if (type == typeof(ushort))
                    {
                        return (PrimitiveValue)(ushort)scalarRecord.Value.Value;
                    }

                    if (type == typeof(short))
                    {
                        return (PrimitiveValue)(short)scalarRecord.Value.Value;
                    }

                    if (type == typeof(ulong))
                    {
                        return (PrimitiveValue)(ulong)scalarRecord.Value.Value;
                    }

                    if (type == typeof(long))
                    {
                        return (PrimitiveValue)(long)scalarRecord.Value.Value;
                    }

                    if (type == typeof(uint))
                    {
                        return (PrimitiveValue)(uint)scalarRecord.Value.Value;
                    }

                    if (type == typeof(int))
                    {
                        return (PrimitiveValue)(int)scalarRecord.Value.Value;
                    }

                    if (type == typeof(double))
                    {
                        return (PrimitiveValue)(double)scalarRecord.Value.Value;
                    }

                    if (type == typeof(float))
                    {
                        return (PrimitiveValue)(float)scalarRecord.Value.Value;
                    }

                    throw new ArgumentOutOfRangeException(nameof(type), type, $"Unsupported Type: '{type.FullName}'");
                }
            case DomainBoolRecord boolRecord:
                {
                    if (boolRecord.Value.Type == typeof(bool))
                    {
                        return (PrimitiveValue)(bool)boolRecord.Value.Value;
                    }

                    break;
                }
            case DomainIStringRecord stringRecord:
                {
                    // Parsing uses double.TryParse with the current culture. For example, "7"
                    // becomes 7.0, and unparseable text falls to the ArgumentException.
                    if (double.TryParse(stringRecord.Value.Value.ToString(), out var result))
                    {
                        return (PrimitiveValue)result;
                    }

                    break;
                }
        }

        throw new ArgumentException($"Unknown primitive value type {wrapperValueRecord}", nameof(wrapperValueRecord));
    }
}
