/*
 * Maps single PresentationFlags values to their text form, in the same shape as PolicyFlagStrings:
 * public constants plus a switch in StringFromEnum.
 */
using System;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    /// <summary>
    /// Presentation flags represented as strings.
    /// The order of the presentation flags following the standard.
    /// The standard defines an order because S1000D defines it and all presentation flags of S1000D
    /// Are included.
    /// </summary>
    public class PresentationFlagStrings
    {
        /// <summary>
        /// Each constant's value is its own name.
        /// </summary>
        public const string OtDToolEditable = "OtDToolEditable";
        public const string DtRToolEditable = "DtRToolEditable";
        public const string PDToolEditable = "PDToolEditable";
        public const string OtDToolVisible = "OtDToolVisible";
        public const string DtRToolVisible = "DtRToolVisible";
        public const string PDToolVisible = "PDToolVisible";

        /// <summary>
        /// NoFlags gives "". Any value that is not exactly one listed member, for instance a
        /// combination, throws ArgumentOutOfRangeException.
        /// </summary>
        public static string StringFromEnum(PresentationFlags flags)
        {
            switch (flags)
            {
                case PresentationFlags.NoFlags:
                    return "";
                case PresentationFlags.OtDToolEditable:
                    return PresentationFlagStrings.OtDToolEditable;
                case PresentationFlags.DtRToolEditable:
                    return PresentationFlagStrings.DtRToolEditable;
                case PresentationFlags.PDToolEditable:
                    return PresentationFlagStrings.PDToolEditable;
                case PresentationFlags.OtDToolVisible:
                    return PresentationFlagStrings.OtDToolVisible;
                case PresentationFlags.DtRToolVisible:
                    return PresentationFlagStrings.DtRToolVisible;
                case PresentationFlags.PDToolVisible:
                    return PresentationFlagStrings.PDToolVisible;
                default:
                    throw new ArgumentOutOfRangeException("flags");
            }
        }
    }
}
