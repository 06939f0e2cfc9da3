/*
 * Base for single-value records: it fixes the record type to Primitive, sets every Is... kind flag
 * to false for subclasses to override, and uses DataSize as the packing size. Value and change
 * tracking go either to the record's own storage or, when clonedRecord is set, to that record's
 * slot in an enclosing array found by GetArrayAndOffset. Equality combines the subclass's
 * DefinitionEquals with a comparison of the values.
 */
namespace Torronix.ApciPlus.Tea2Plus.ValueRecord {
    using System;
    using Architecture.ValueRecord;

    internal abstract class Tea2PlusPrimitiveRecord : Tea2PlusValueRecord, IPrimitiveRecord {
		public abstract PrimitiveRecordType PrimitiveRecordType { get; }
		public abstract bool IsValid(PrimitiveValue value, out ValidationResult validationResult);
		public abstract bool IsValid(PrimitiveValue value, Torronix.ApciPlus.Architecture.Entities.ParameterContext context, out ValidationResult validationResult);

		public Tea2PlusPrimitiveRecord() : base() {
		}

		public Tea2PlusPrimitiveRecord(Tea2PlusValueRecord parent) : base(parent) {
		}

		public override RecordType RecordType {
			get { return RecordType.Primitive; }
		}

		public override bool IsPrimitive {
			get { return true; }
		}

		internal override int NaturalPackingSize {
			get { return DataSize; }
		}

		public virtual PrimitiveDataType PrimitiveDataType { get; set; }

		public virtual bool IsEnum { get { return false; } }
		public virtual bool IsScalar { get { return false; } }
		public virtual bool IsString { get { return false; } }
		public virtual bool IsBool { get { return false; } }
		public virtual bool IsDateTime { get { return false; } }



		/// <summary>
		/// clonedRecord is set on copies made with shared storage; such a copy reads and writes the
		/// element for clonedRecord at the offset found in the enclosing array.
		/// </summary>
		public virtual PrimitiveValue Value {
			get {
				if(this.clonedRecord != null) {
					Tea2PlusArrayRecord parentArray = null;
					int offset = GetArrayAndOffset(ref parentArray);
					return storage.GetValueInArray(parentArray, clonedRecord, offset);
				}
				else {
					return storage.GetValue(this);
				}
			}
			// Creates empty storage on the first write and marks the record changed after the
			// write, on either storage path.
			set {
				bool recordValueChanged = false;
				if(!HasValue) {
					storage.InitializeEmptyStorage();
					recordValueChanged = true;
				}
				if(this.clonedRecord != null) {
					Tea2PlusArrayRecord parentArray = null;
					int offset = GetArrayAndOffset(ref parentArray);
					storage.SetValueInArray(parentArray, clonedRecord, value, offset);
				}
				else {
					storage.SetValue(this, value);
				}
				if(recordValueChanged) {
					SetValueChanged();
				}
			}
		}

		/// <summary>
		/// Rejects a None data type before the base checks run.
		/// </summary>
		public override void BuildParameterDefinition() {
			if(this.PrimitiveDataType == PrimitiveDataType.None) { throw new InvalidOperationException(string.Format("Cannot have primitive record with type {0}", PrimitiveDataType)); }
			base.BuildParameterDefinition();
		}

		/// <summary>
		/// A copy with clonedRecord asks the array storage for the element's flag instead of using
		/// its own.
		/// </summary>
		public override bool IsValueChanged {
			get {
				if(this.clonedRecord != null) {
					Tea2PlusArrayRecord parentArray = null;
					int offset = GetArrayAndOffset(ref parentArray);
					return storage.IsRecordInArrayChanged(parentArray, clonedRecord, offset);
				}
				return base.IsValueChanged;
			}
		}

		public override void ResetValueChanged() {
			if(this.clonedRecord != null) {
				Tea2PlusArrayRecord parentArray = null;
				int offset = GetArrayAndOffset(ref parentArray);
				storage.ResetRecordInArrayChanged(parentArray, clonedRecord, offset, false);
			}
			else {
				base.ResetValueChanged();
			}
		}

		public override void SetValueChanged() {
			if(this.clonedRecord != null) {
				Tea2PlusArrayRecord parentArray = null;
				int offset = GetArrayAndOffset(ref parentArray);
				storage.ResetRecordInArrayChanged(parentArray, clonedRecord, offset, true);
			}
			else {
				base.SetValueChanged();
			}
		}

		/// <summary>
		/// Definitions must match first; then both records must have a value or both must lack one.
		/// Two empty records are equal, and otherwise the values are compared with null handling.
		/// </summary>
		public override bool Equals(IValueRecord other) {
			if(!DefinitionEquals(other)) {
				return false;
			}
			if(HasValue != other.HasValue) {
				return false;
			}
			if(!HasValue) {
				return true;
			}
			return EqualsWithNull(Value, (other as IPrimitiveRecord).Value);
		}

		/// <summary>
		/// Two nulls are equal and a null against a non-null is not; otherwise the left object's
		/// Equals decides.
		/// </summary>
		protected static bool EqualsWithNull(object my, object other) {
			if(my == null) {
				return other == null;
			}
			return my.Equals(other);
		}
	}
}
