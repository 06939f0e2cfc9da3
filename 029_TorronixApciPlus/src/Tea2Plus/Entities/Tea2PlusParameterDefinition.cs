/*
 * Holds the description of one parameter: its code, language, policy and presentation flags,
 * access mode, a value record and an ordered list of text entries. Either constructor builds it.
 * Add and AddRange then append to the same list that Texts exposes read-only. Equality compares
 * the identifying fields, the texts in order and the value records through DefinitionEquals. Clone
 * yields a copy with its own text list and a cloned record.
 */
using System;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Architecture.Entities;
    using Architecture.ValueRecord;
    using ValueRecord;
    using Error;

    internal class Tea2PlusParameterDefinition : IParameterDefinition
    {
		/// <summary>
		/// Starts empty for the first constructor. The second constructor swaps in the caller's
		/// list itself rather than a copy, so later Add calls here also change that caller's list.
		/// </summary>
		private List<TextPropertyValue> texts = new List<TextPropertyValue>();

        public Tea2PlusParameterDefinition(
                 IValueRecord record,
                 string parameterCode,
                 string language,
                 PolicyFlags policyFlags,
                 PresentationFlags presentationFlags,
                 bool isControllable,
                 bool isResetToDefaultSupported,
                 AccessModeType accessMode)
        {
            ValueRecord = record;
            ParameterCode = parameterCode;
            Language = language;
            ParameterPolicyFlags =policyFlags;
            ParameterPresentationFlags = presentationFlags;
            IsControllable = isControllable;
            IsResetToDefaultSupported = isResetToDefaultSupported;
            AccessMode = accessMode;
        }

	    public Tea2PlusParameterDefinition(
		    IValueRecord record,
		    string parameterCode,
		    string language,
		    PolicyFlags policyFlags,
		    PresentationFlags presentationFlags,
		    bool isControllable,
		    bool isResetToDefaultSupported,
		    AccessModeType accessMode, 
			List<TextPropertyValue> texts)
			: this(record, parameterCode, language, policyFlags, presentationFlags, isControllable,
			    isResetToDefaultSupported, accessMode)
	    {
		    this.texts = texts;
	    }

        internal void Add(TextPropertyValue text)
        {
            texts.Add(text);
        }

        internal void AddRange(IEnumerable<TextPropertyValue> texts)
        {
            this.texts.AddRange(texts);
        }

        public PolicyFlags ParameterPolicyFlags { get; internal set; }

        public PresentationFlags ParameterPresentationFlags { get; internal set; }

        public bool IsControllable { get; internal set; }

        public bool IsResetToDefaultSupported { get; internal set; }

        public AccessModeType AccessMode { get; internal set; }

        public IValueRecord ValueRecord { get; internal set; }

        public string ParameterCode { get; internal set; }

        /// <summary>
        /// Wraps the live list, so texts added later still show through an already obtained
        /// collection, while callers cannot change it.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<TextPropertyValue> Texts { get { return texts.AsReadOnly(); } }

        public string Language { get; internal set; }

        /// <summary>
        /// Stops at the first mismatch. IsResetToDefaultSupported is not compared, so definitions
        /// differing only in it count as equal.
        /// </summary>
        public bool Equals(IParameterDefinition other)
        {
            if (other == null)
            {
                return false;
            }

            if (!EqualsWithNull(Language, other.Language))
            {
                return false;
            }

            if (!EqualsWithNull(ParameterCode, other.ParameterCode))
            {
                return false;
            }

            if (ParameterPolicyFlags != other.ParameterPolicyFlags)
            {
                return false;
            }

            if (ParameterPresentationFlags != other.ParameterPresentationFlags)
            {
                return false;
            }

            if (IsControllable != other.IsControllable)
            {
                return false;
            } 

            if (AccessMode != other.AccessMode)
            {
                return false;
            }

            // Order matters: the same texts in another order make the definitions unequal.
            if (!texts.SequenceEqual(other.Texts))
            {
                return false;
            }

            // With both records present, DefinitionEquals alone decides; otherwise the reference
            // comparison below is true only when both are null.
            if (ValueRecord != null && other.ValueRecord != null)
            {
                return this.ValueRecord.DefinitionEquals(other.ValueRecord);
            }

			return ValueRecord == other.ValueRecord;
        }

        public override bool Equals(object obj)
        {
            // Accepts any IParameterDefinition implementation, not just this class.
            var other = obj as IParameterDefinition;
            return other != null && this.Equals(other);
        }

        private static bool EqualsWithNull(object my, object other)
        {
            return my == null ? other == null : my.Equals(other);
        }

        public override int GetHashCode()
        {
            // Only fields that Equals also compares feed the hash, so equal definitions of this
            // class hash alike; texts are left out, and a present ValueRecord just flips the
            // lowest bit.
            int hashCode = 0;
            if (ParameterCode != null)
            {
                hashCode = ParameterCode.GetHashCode();
            }

            if (Language != null)
            {
                hashCode ^= Language.GetHashCode();
            }

            if (ValueRecord != null)
            {
                hashCode ^= 1;
            }

            hashCode ^= ParameterPresentationFlags.GetHashCode();
            hashCode ^= ParameterPolicyFlags.GetHashCode();
            hashCode ^= IsControllable.GetHashCode();
            hashCode ^= AccessMode.GetHashCode();
            return hashCode;
        }

        public object Clone()
        {
            IValueRecord valueRecord = null;

            if (this.ValueRecord != null)
            {
                // The record is cloned through its own Clone and the texts are copied into a new
                // List, so adding texts to the clone leaves this instance untouched.
                valueRecord = (IValueRecord)this.ValueRecord.Clone();
            }

            return new Tea2PlusParameterDefinition(valueRecord, ParameterCode, Language,
                this.ParameterPolicyFlags, this.ParameterPresentationFlags, this.IsControllable, this.IsResetToDefaultSupported, this.AccessMode, 
				new List<TextPropertyValue>(this.texts));
        }
    }
    
}
