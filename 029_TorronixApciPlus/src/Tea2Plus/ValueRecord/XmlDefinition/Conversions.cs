/*
 * Maps attribute values read from XML data definitions onto the program's primitive data type enum
 * and its presentation and policy flag enums. The size-based lookups accept only byte widths 1, 2,
 * 4 and 8, always yield an unsigned type, and throw ArgumentOutOfRangeException for any other
 * width. The name-based lookups treat unknown text differently: GetScalarDataType and
 * GetPrimitiveDataType return None, GetEncoding throws, and the two flag methods skip names they
 * don't know. Every method is static and keeps no state, so callers can use them in any order.
 */
namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    using System;
    using Entities;

    /// <summary>
    /// Contains a collection of methods for converting xml "string attribute values" into 
    /// non custom datatype (int, uint etc)
    /// </summary>
    internal class Conversions
    {
        /// <summary>
        /// Get unsigned data type i.e uint8 
        /// </summary>
        /// <param name="size">Data size</param>
        /// <returns>Data type</returns>        
        public static Architecture.ValueRecord.PrimitiveDataType GetScalarUnsignedType(byte size)
        {
            // None is only an initial value: every case that doesn't throw overwrites it, so this
            // method never returns None.
            Architecture.ValueRecord.PrimitiveDataType dataType = Architecture.ValueRecord.PrimitiveDataType.None;
            // The size is a byte count, not a bit count. For example, size 2 gives uInt16, and
            // size 16 or 3 reaches the default case and throws.
            switch (size)
            {
                case 1:
                    dataType = Architecture.ValueRecord.PrimitiveDataType.uInt8;
                    break;
                case 2:
                    dataType = Architecture.ValueRecord.PrimitiveDataType.uInt16;
                    break;
                case 4:
                    dataType = Architecture.ValueRecord.PrimitiveDataType.uInt32;
                    break;
                case 8:
                    dataType = Architecture.ValueRecord.PrimitiveDataType.uInt64;
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Invalid unsigned int DataSize for scalar. Value:{size}");
            }

            return dataType;
        }

        /// <summary>
        /// Get enum datatype based on data size
        /// </summary>
        /// <param name="dataSize">Data size</param>
        /// <returns>Data type</returns>        
        public static Architecture.ValueRecord.PrimitiveDataType GetPrimitiveEnumDataType(long dataSize)
        {
            // dataSize is a long, so a width such as 256 also falls to the default case and
            // throws. An enum of n bytes always maps to the unsigned type of that width, never to
            // a signed one.
            switch (dataSize)
            {
                case 1:
                    return Architecture.ValueRecord.PrimitiveDataType.uInt8;
                case 2:
                    return Architecture.ValueRecord.PrimitiveDataType.uInt16;
                case 4:
                    return Architecture.ValueRecord.PrimitiveDataType.uInt32;
                case 8:
                    return Architecture.ValueRecord.PrimitiveDataType.uInt64;
                default:
                    // A width that isn't supported aborts the read with an exception instead of
                    // returning None, unlike the name-based scalar lookup below.
                    throw new ArgumentOutOfRangeException($"Invalid enum data size: {dataSize}.");
            }
        }

        /// <summary>
        /// Extemely minimal version of scalar parsing
        /// </summary>
        /// <param name="t"> Datatype attribute </param>
        /// <returns>Datatype</returns>       
        public static Architecture.ValueRecord.PrimitiveDataType GetScalarDataType(System.Xml.Linq.XAttribute t)
        {
            Architecture.ValueRecord.PrimitiveDataType dataType = Architecture.ValueRecord.PrimitiveDataType.None;
            // Casting an XAttribute to string gives null when the attribute itself is null. A
            // missing datatype attribute therefore falls through to None instead of throwing.
            // Matching is case-sensitive, so "UInt8" also gives None.
            switch ((string)t)
            {
                case "uint8":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.uInt8;
                    break;
                case "uint16":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.uInt16;
                    break;
                case "uint32":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.uInt32;
                    break;
                case "uint64":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.uInt64;
                    break;
                case "int8":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.sInt8;
                    break;
                case "int16":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.sInt16;
                    break;
                case "int32":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.sInt32;
                    break;
                case "int64":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.sInt64;
                    break;
                // "boolean" is matched here together with the numeric names, so a boolean scalar
                // gets its own data type rather than an integer width.
                case "boolean":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.boolean;
                    break;
                case "float32":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.float32;
                    break;
                case "float64":
                    dataType = Architecture.ValueRecord.PrimitiveDataType.float64;
                    break;
                default:
                    // Unknown or missing names give None, so a caller must test the result for
                    // None because no exception is raised.
                    dataType = Architecture.ValueRecord.PrimitiveDataType.None;
                    break;
            }

            return dataType;
        }

        /// <summary>
        /// Extremely minimal version of primitive datatype parsing
        /// </summary>
        /// <param name="encoding">Encoding attribute</param>
        /// <returns>Datatype</returns>       
        public static Architecture.ValueRecord.PrimitiveDataType GetPrimitiveDataType(System.Xml.Linq.XAttribute encoding)
        {
            // Uses the same null-tolerant cast as GetScalarDataType, so a missing encoding
            // attribute gives None. Only the three text encodings are recognised here; a scalar
            // name such as "uint8" also returns None.
            switch ((string)encoding)
            {
                case "iso8859_1":
                    return Architecture.ValueRecord.PrimitiveDataType.iso8859_1;
                case "utf8":
                    return Architecture.ValueRecord.PrimitiveDataType.utf8;
                case "utf16":
                    return Architecture.ValueRecord.PrimitiveDataType.utf16;
            }

            // Reached both for a null attribute and for any encoding name not listed above.
            return Architecture.ValueRecord.PrimitiveDataType.None;
        }

        /// <summary>
        /// Get datatype based on encoding value
        /// </summary>
        /// <param name="encoding">Encoding type</param>
        /// <returns>Prmitive data type</returns>
        public static Architecture.ValueRecord.PrimitiveDataType GetEncoding(string encoding)
        {
            // Unlike GetPrimitiveDataType, this takes a plain string and throws for any unknown
            // value, null included. It fits callers for whom a missing encoding is an error rather
            // than a None result.
            switch (encoding)
            {
                case "utf8":
                    return Architecture.ValueRecord.PrimitiveDataType.utf8;
                case "utf16":
                    return Architecture.ValueRecord.PrimitiveDataType.utf16;
                case "iso8859_1":
                    return Architecture.ValueRecord.PrimitiveDataType.iso8859_1;
                default:
                    throw new ArgumentOutOfRangeException($"encoding {encoding} is unknown.");
            }
        }

        /// <summary>
        /// Get presentation flag from XML attribute
        /// </summary>
        /// <param name="presentation">Attribute values</param>
        /// <returns>Datatype</returns>        
        public static PresentationFlags GetPresentationFlag(string presentation)
        {
            // One call matches exactly one name, so OR-ing into NoFlags yields at most a single
            // flag. An unknown or null name returns NoFlags. Combining several presentation flags
            // needs the caller to OR the results of separate calls.
            PresentationFlags presentationFlag = PresentationFlags.NoFlags;
            switch (presentation)
            {
                case "DtRToolEditable":
                    presentationFlag |= PresentationFlags.DtRToolEditable;
                    break;
                case "DtRToolVisible":
                    presentationFlag |= PresentationFlags.DtRToolVisible;
                    break;
                case "OtDToolEditable":
                    presentationFlag |= PresentationFlags.OtDToolEditable;
                    break;
                case "OtDToolVisible":
                    presentationFlag |= PresentationFlags.OtDToolVisible;
                    break;
                case "PDToolEditable":
                    presentationFlag |= PresentationFlags.PDToolEditable;
                    break;
                case "PDToolVisible":
                    presentationFlag |= PresentationFlags.PDToolVisible;
                    break;
                default:
                    break;
            }

            return presentationFlag;
        }

        /// <summary>
        /// Get policy flags from XML attribute
        /// </summary>
        /// <param name="policy">Attribute values</param>
        /// <returns>Policy flags</returns>        
        public static PolicyFlags GetPolicyFlags(string[] policy)
        {
            PolicyFlags policyFlags = PolicyFlags.NoFlags;
            // Each recognised name is OR-ed into the result, so repeated names are harmless. For
            // example, {"ReportValue", "ReportValue", "Configurable"} gives ReportValue |
            // Configurable. An empty array gives NoFlags, and a null array makes the foreach
            // throw.
            foreach (string policyFlag in policy)
            {
                // A null entry or an unknown name goes to the default case and is skipped without
                // any error, so a misspelt policy simply leaves its flag unset.
                switch (policyFlag)
                {
                    case "HasPostProcessingRule":
                        policyFlags |= PolicyFlags.HasPostProcessingRule;
                        break;
                    case "ReportUpdates":
                        policyFlags |= PolicyFlags.ReportUpdates;
                        break;
                    case "ReportValue":
                        policyFlags |= PolicyFlags.ReportValue;
                        break;
                    case "TransferAtReplaceEcu":
                        policyFlags |= PolicyFlags.TransferAtReplaceEcu;
                        break;
                    case "SumAllOccurrences":
                        policyFlags |= PolicyFlags.SumAllOccurrences;
                        break;
                    case "NotChecked":
                        policyFlags |= PolicyFlags.NotChecked;
                        break;
                    case "NotIncludedInDownloadable":
                        policyFlags |= PolicyFlags.NotIncludedInDownloadable;
                        break;
                    case "Configurable":
                        policyFlags |= PolicyFlags.Configurable;
                        break;
                    case "PersistValue":
                        policyFlags |= PolicyFlags.PersistValue;
                        break;
                    case "ValueAvailableImmediately":
                        policyFlags |= PolicyFlags.ValueAvailableImmediately;
                        break;
                    case "ElementwiseAssignmentAllowed":
                        policyFlags |= PolicyFlags.ElementwiseAssignmentAllowed;
                        break;
                    case "RemoteUpdateAllowedAnytime":
                        policyFlags |= PolicyFlags.RemoteUpdateAllowedAnytime;
                        break;
                    default:
                        break;
                }
            }

            // The result holds only the flags whose names appeared in the array. Order in the
            // array doesn't matter, because OR is commutative.
            return policyFlags;
        }
    }
}
