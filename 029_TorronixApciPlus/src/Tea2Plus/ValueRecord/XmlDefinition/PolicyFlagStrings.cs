/*
 * Maps single PolicyFlags values to their text form and keeps that text as public constants.
 * StringFromEnum is a plain switch from each listed member to its constant.
 */
using System;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    /// <summary>
    /// Strings of the flags defined in the policy definition.
    /// The order is equal to the order within the standard.
    /// The standard defines an order because S1000D defines it and all presentation flags of S1000D
    /// Are included.
    /// </summary>
    public class PolicyFlagStrings
    {
        /// <summary>
        /// StringFromEnum returns the string values, not the constant names. For example,
        /// TransferAtReplaceECU holds "TransferAtReplaceEcu" and PostProcessingRuleFlag holds
        /// "HasPostProcessingRule".
        /// </summary>
        public const string ReportUpdates = "ReportUpdates";
        public const string ReportValue = "ReportValue";
        public const string TransferAtReplaceECU = "TransferAtReplaceEcu";
        public const string PostProcessingRuleFlag = "HasPostProcessingRule";
        public const string SumAllOccurrences = "SumAllOccurrences";
        public const string NotChecked = "NotChecked";
        public const string NotIncludedInDownloadable = "NotIncludedInDownloadable";
        public const string Configurable = "Configurable";
        public const string PersistValue = "PersistValue";
        public const string ValueAvailableImmediately = "ValueAvailableImmediately";
        public const string ElementwiseAssignmentAllowed = "ElementwiseAssignmentAllowed";
        public const string RemoteUpdateAllowedAnytime = "RemoteUpdateAllowedAnytime";

        /// <summary>
        /// Only a value equal to one listed member is mapped. Any other value, such as two members
        /// combined into a value that equals no member, throws ArgumentOutOfRangeException naming
        /// flags. Several flags therefore have to be converted one at a time.
        /// </summary>
        public static string StringFromEnum(PolicyFlags flags)
        {
            switch (flags)
            {
                // NoFlags maps to the empty string rather than to a named token.
                case PolicyFlags.NoFlags:
                    return "";
                case PolicyFlags.ReportUpdates:
                    return PolicyFlagStrings.ReportUpdates;
                case PolicyFlags.ReportValue:
                    return PolicyFlagStrings.ReportValue;
                case PolicyFlags.TransferAtReplaceEcu:
                    return PolicyFlagStrings.TransferAtReplaceECU;
                case PolicyFlags.HasPostProcessingRule:
                    return PolicyFlagStrings.PostProcessingRuleFlag;
                case PolicyFlags.SumAllOccurrences:
                    return PolicyFlagStrings.SumAllOccurrences;
                case PolicyFlags.NotChecked:
                    return PolicyFlagStrings.NotChecked;
                case PolicyFlags.NotIncludedInDownloadable:
                    return PolicyFlagStrings.NotIncludedInDownloadable;
                case PolicyFlags.Configurable:
                    return PolicyFlagStrings.Configurable;
                case PolicyFlags.PersistValue:
                    return PolicyFlagStrings.PersistValue;
                case PolicyFlags.ValueAvailableImmediately:
                    return PolicyFlagStrings.ValueAvailableImmediately;
                case PolicyFlags.ElementwiseAssignmentAllowed:
                    return PolicyFlagStrings.ElementwiseAssignmentAllowed;
                case PolicyFlags.RemoteUpdateAllowedAnytime:
                    return PolicyFlagStrings.RemoteUpdateAllowedAnytime;
                default:
                    throw new ArgumentOutOfRangeException("flags");
            }
        }
    }
}
