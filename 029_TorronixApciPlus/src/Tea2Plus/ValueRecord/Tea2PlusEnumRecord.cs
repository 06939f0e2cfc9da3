/*
 * Represents an enumerated primitive: a fixed set of unsigned integer values, each with an
 * identifier and a caption. Two maps hold the set, one from value to identifier and caption and
 * one from identifier to value, and Tea2PlusEnumRecordBuilder fills both. When the record is
 * created under a Tea2PlusBitFieldRecord, reads, writes, change flags and offset go through that
 * parent; otherwise they go through the base primitive storage. Values are checked against the
 * value map, converted to identifiers and captions, and exported as XML both as a global
 * definition and as a value with its name. The public map properties hand out and take copies, so
 * an edited map only takes effect once it is assigned back.
 */
namespace Torronix.ApciPlus.Tea2Plus.ValueRecord {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Architecture.Entities;
	using Architecture.ValueRecord;
	using Checking;
	using Logging;
	using Utilities;
	using Tea2Plus.Entities;
	using XmlDefinition;


	internal sealed class Tea2PlusEnumRecord : Tea2PlusPrimitiveRecord, IEnumRecord {
		/// <summary>
		/// Set only when the parent passed in is a bit field; when it is not null, Value, change
		/// tracking and offset are routed to that parent.
		/// </summary>
		private Tea2PlusBitFieldRecord bitFieldParent;
		/// <summary>
		/// Written as the identifier by CreateNameElement when the current value has no entry in
		/// the value map.
		/// </summary>
		internal const string InvalidEnumValueText = "_NO_IDENTIFIER_EXISTS_FOR_CURRENT_VALUE_";

		private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusStringRecord)));
		/// <summary>
		/// Defaults to uInt32 until PrimitiveDataType is set; the setter limits it to the four
		/// unsigned types, and DataSize derives the byte width from it.
		/// </summary>
		private PrimitiveDataType implementationType = PrimitiveDataType.uInt32;
		/// <summary>
		/// Value to identifier and caption; Caption, Identifier, IsValid and both XML exports read
		/// this map.
		/// </summary>
		internal IDictionary<PrimitiveValue, IdentifierAndCaption> enumValueIdentifierAndCaptions = new Dictionary<PrimitiveValue, IdentifierAndCaption>();
		/// <summary>
		/// Reverse map from identifier to value, used by the Identifier setter.
		/// </summary>
		internal IDictionary<string, PrimitiveValue> enumIdentifierAndValue = new Dictionary<string, PrimitiveValue>();

		public Tea2PlusEnumRecord() {
			GlobalId = "";
		}

		public Tea2PlusEnumRecord(Tea2PlusValueRecord parent)
			: base(parent) {
			// The as cast yields null for any other kind of parent, so only a bit field parent
			// changes the storage path.
			bitFieldParent = parent as Tea2PlusBitFieldRecord;
			GlobalId = "";
		}

		public override bool DefinitionEquals(IValueRecord other) {
			if(!other.IsPrimitive) { return false; }

			IPrimitiveRecord otherPrimitive = other as IPrimitiveRecord;
			if(!otherPrimitive.IsEnum) { return false; }

			// Two records of this class count as equal in definition when their data type and
			// GlobalId match, without comparing their value lists; any other IEnumRecord is
			// compared by data type and value list.
			Tea2PlusEnumRecord otherTea2PlusEnum = otherPrimitive as Tea2PlusEnumRecord;
			if(otherTea2PlusEnum != null) {
				if(!EqualsWithNull(PrimitiveDataType, otherTea2PlusEnum.PrimitiveDataType)) { return false; }
				if(GlobalId != otherTea2PlusEnum.GlobalId) { return false; }
			}
			else {
				IEnumRecord otherEnum = otherPrimitive as IEnumRecord;

				if(!EqualsWithNull(PrimitiveDataType, otherEnum.PrimitiveDataType)) { return false; }
				if(!AreEnumValuesEqual(otherEnum)) { return false; }
			}

			return true;
		}

		/// <summary>
		/// SequenceEqual compares keys and then values in enumeration order, so the same entries
		/// enumerated in a different order count as unequal; the count check returns early when the
		/// sizes differ.
		/// </summary>
		private bool AreEnumValuesEqual(IEnumRecord otherEnum) {
			if(EnumIdentifierAndCaptions.Count != otherEnum.EnumIdentifierAndCaptions.Count) { return false; }
			if(!EnumIdentifierAndCaptions.Keys.SequenceEqual(otherEnum.EnumIdentifierAndCaptions.Keys)) { return false; }
			if(!EnumIdentifierAndCaptions.Values.SequenceEqual(otherEnum.EnumIdentifierAndCaptions.Values)) { return false; }
			return true;
		}


		/// <summary>
		/// The copy takes the definition data, with both maps copied by their setters, and has
		/// clonedRecord cleared; CloneStorage then attaches storage relative to rootRecord.
		/// </summary>
		internal override Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord) {
			var clone = new Tea2PlusEnumRecord {
				built = built,
				PrimitiveDataType = PrimitiveDataType,
				EnumIdentifierAndCaptions = enumValueIdentifierAndCaptions,
				EnumValuesByIdentifier = enumIdentifierAndValue,
				clonedRecord = null,
				Name = Name, GlobalId = GlobalId,
			};
			clone.CloneStorage(this, rootRecord);
			return clone;
		}

		/// <summary>
		/// Like Clone, but the copy is tied to parentRecord as its bit field, takes its storage
		/// from that parent and keeps this record's parameter.
		/// </summary>
		internal Tea2PlusEnumRecord CloneInBitField(Tea2PlusBitFieldRecord parentRecord) {
			var clone = new Tea2PlusEnumRecord {
				built = built,
				PrimitiveDataType = PrimitiveDataType,
				EnumIdentifierAndCaptions = enumValueIdentifierAndCaptions,
				EnumValuesByIdentifier = EnumValuesByIdentifier,
				bitFieldParent = parentRecord,
				clonedRecord = null,
				Name = Name,
				GlobalId = GlobalId
			};
			clone.SetStorage(parentRecord);
			clone.parameter = parameter;

			return clone;
		}

		/// <summary>
		/// The copy keeps the same storage object and points clonedRecord at the first record in
		/// the chain, which is either this record or this record's own clonedRecord. Unless a bit
		/// field parent is set, the base Value therefore goes through that record's slot in the
		/// enclosing array. enumIdentifierAndValue is assigned directly rather than through its
		/// setter, so both records hold the same identifier map.
		/// </summary>
		internal override object CloneWithSameStorage() {
			return new Tea2PlusEnumRecord {
				storage = storage,
				built = built,
				PrimitiveDataType = PrimitiveDataType,
				EnumIdentifierAndCaptions = enumValueIdentifierAndCaptions,
				bitFieldParent = bitFieldParent,
				Name = Name,
				enumIdentifierAndValue = enumIdentifierAndValue,
				clonedRecord = clonedRecord ?? this,
				GlobalId = GlobalId,
				parameter = parameter
			};
		}

		/// <summary>
		/// Objects that are not records are unequal; records go to the Equals(IValueRecord)
		/// overload, which compares the definition, whether a value is present, and the value.
		/// </summary>
		public override bool Equals(object obj) {
			IValueRecord value = obj as IValueRecord;
			if(value == null) {
				return false;
			}
			return Equals(value);
		}

		/// <summary>
		/// XORs the data type code with every enum value converted to int. For example, type code t
		/// with values 1 and 2 gives t ^ 1 ^ 2 = t ^ 3, so the result does not depend on the order
		/// of the values.
		/// </summary>
		public override int GetHashCode() {
			int hash = (int)PrimitiveDataType;
			return EnumIdentifierAndCaptions.Keys.Aggregate(hash, (r, curr) => (r ^ (int)curr));
		}

		public override void BuildParameterDefinition() {
			// An enum with no values cannot be built; the base check then rejects a None data
			// type.
			if(EnumIdentifierAndCaptions.Count == 0) { throw new InvalidOperationException("Enumeration has no values"); }
			base.BuildParameterDefinition();
		}

		/// <summary>
		/// The base uses this width as NaturalPackingSize.
		/// </summary>
		public override int DataSize {
			get {
				switch(implementationType) {
				case PrimitiveDataType.uInt8:
					return 1;
				case PrimitiveDataType.uInt16:
					return 2;
				case PrimitiveDataType.uInt32:
					return 4;
				case PrimitiveDataType.uInt64:
					return 8;
				default:
					return 0;
				}
			}
		}

		public override PrimitiveRecordType PrimitiveRecordType {
			get { return PrimitiveRecordType.Enum; }
		}

		public override bool IsEnum {
			get { return true; }
		}

		public override bool IsValid(PrimitiveValue value, ParameterContext context, out ValidationResult validationResult) {
			return IsValid(value, out validationResult);
		}

		/// <summary>
		/// Accepts only values that are keys in the value map; null gives NullReference and any
		/// other value gives IllegalEnumValue. The context overload ignores its context and calls
		/// this method.
		/// </summary>
		public override bool IsValid(PrimitiveValue value, out ValidationResult validationResult) {
			if(value == null) {
				validationResult = ValidationResult.NullReference;
				return false;
			}
			if(EnumIdentifierAndCaptions.ContainsKey(value)) {
				validationResult = ValidationResult.OK;
				return true;
			}
			validationResult = ValidationResult.IllegalEnumValue;
			return false;
		}


		/// <summary>
		/// A member of a bit field shares the bit field's offset instead of computing its own.
		/// </summary>
		protected override int CalculateRecordOffset() {
			if(bitFieldParent != null) {
				return ((IValueRecordStorageOffset)bitFieldParent).RecordOffset;
			}
			return base.CalculateRecordOffset();
		}

		public override PrimitiveValue Value {
			get {
				if(bitFieldParent != null) {
					return GetValueFromBitField();
				}
				return base.Value;
			}
			// If the record had no value, empty storage is created first and the record is marked
			// changed after the write.
			set {
				bool recordValueChanged = false;
				if(!HasValue) {
					storage.InitializeEmptyStorage();
					recordValueChanged = true;
				}
				if(bitFieldParent != null) {
					SetValueInBitField(value);
				}
				else {
					base.Value = value;
				}
				if(recordValueChanged) {
					SetValueChanged();
				}
			}
		}

		public override bool IsValueChanged {
			get {
				if(bitFieldParent != null) {
					return IsValueChangedInBitField();
				}
				return base.IsValueChanged;
			}
		}

		/// <summary>
		/// Both change-flag methods go through the same bit field call, passing false to clear the
		/// flag and true to set it.
		/// </summary>
		public override void ResetValueChanged() {
			if(bitFieldParent != null) {
				ResetValueChangedInBitField(false);
			}
			else {
				base.ResetValueChanged();
			}
		}

		public override void SetValueChanged() {
			if(bitFieldParent != null) {
				ResetValueChangedInBitField(true);
			}
			else {
				base.SetValueChanged();
			}
		}


		private PrimitiveValue GetValueFromBitField() {
			return bitFieldParent.GetValue(this);
		}

		private void SetValueInBitField(PrimitiveValue value) {
			bitFieldParent.SetValue(this, value);
		}

		private bool IsValueChangedInBitField() {
			return bitFieldParent.IsValueChangedForRecord(this);
		}

		private void ResetValueChangedInBitField(bool valueChanged) {
			bitFieldParent.ResetValueChangedForRecord(this, valueChanged);
		}

		/// <summary>
		/// Looks up the current value in the value map; a value with no entry gives the placeholder
		/// "##?".
		/// </summary>
		public string Caption {
			get {
				IdentifierAndCaption identCap;
				if(EnumIdentifierAndCaptions.TryGetValue(Value, out identCap)) {
					return identCap.Caption;
				}
				else {
					return "##?";
				}
			}
		}

		public string Identifier {
			get {
				IdentifierAndCaption identCap;
				if(enumValueIdentifierAndCaptions.TryGetValue(Value, out identCap)) {
					return identCap.Identifier;
				}
				else {
					return "##?";
				}
			}
			// Maps the identifier to its value through enumIdentifierAndValue and writes that
			// value to the bit field or to base storage; an unknown identifier throws
			// ArgumentOutOfRangeException.
			set {
				if(!HasValue) {
					storage.InitializeEmptyStorage();
				}
				if(enumIdentifierAndValue.ContainsKey(value)) {
					if(bitFieldParent != null) {
						SetValueInBitField(enumIdentifierAndValue[value]);
					}
					else {
						base.Value = enumIdentifierAndValue[value];
					}
				}
				else {
					throw new ArgumentOutOfRangeException("identifier", string.Format("{0} is not legal enum identifier", value));
				}
			}
		}

		/// <summary>
		/// Returns a copy, and the setter stores a copy of a non-null map, so a caller must assign
		/// an edited map back, as the builder does.
		/// </summary>
		public IDictionary<string, PrimitiveValue> EnumValuesByIdentifier {
			get { return new Dictionary<string, PrimitiveValue>(enumIdentifierAndValue); }
			set {
				Check.NotNull.Require(log, value, "value");
				enumIdentifierAndValue = new Dictionary<string, PrimitiveValue>(value);
			}
		}

		public IDictionary<PrimitiveValue, IdentifierAndCaption> EnumIdentifierAndCaptions {
			get { return new Dictionary<PrimitiveValue, IdentifierAndCaption>(enumValueIdentifierAndCaptions); }
			internal set {
				Check.NotNull.Require(log, value, "value");
				enumValueIdentifierAndCaptions = new Dictionary<PrimitiveValue, IdentifierAndCaption>(value);
			}
		}

		public override PrimitiveDataType PrimitiveDataType {
			get {
				return this.implementationType;
			}
			set {
				switch(value) {
				case PrimitiveDataType.uInt8:
				case PrimitiveDataType.uInt32:
				case PrimitiveDataType.uInt16:
				case PrimitiveDataType.uInt64:
					this.implementationType = value;
					break;
				default:
					throw new ArgumentOutOfRangeException("value");
				}
			}
		}

		public string GlobalId { get; internal set; }

		public TextPropertyValue Name { get; internal set; }

		/// <summary>
		/// Set once: while Parameter is not null, further assignments are ignored.
		/// </summary>
		public override Tea2PlusParameter Parameter {
			get { return parameter; }
			set {
				if(Parameter == null) {
					parameter = value;
				}
			}
		}

		/// <summary>
		/// Writes only a reference to the global definition by GlobalId;
		/// ExportGlobalObjectsFromRecord writes the values themselves.
		/// </summary>
		public override System.Xml.Linq.XElement ExportDefinitionItem(XmlVersion dataDefinitionVersion) {
			NamespaceAppender nsAppender = new NamespaceAppender(dataDefinitionVersion.Namespace);

			return new System.Xml.Linq.XElement(nsAppender.Get("Enum"),
				new System.Xml.Linq.XAttribute(DataDef1_2.Attr.globalDataRef, GlobalId));
		}

		public override IEnumerable<System.Xml.Linq.XElement> ExportGlobalObjectsFromRecord() {
			return ExportGlobalObjectsFromRecord(false);
		}
		public IEnumerable<System.Xml.Linq.XElement> ExportGlobalObjectsFromRecord(bool useDefaultCaptions) {
			// internalToPhys is placed in enumItem before it is filled. Because it has no parent
			// yet, LINQ to XML adds the element itself rather than a copy, so the EnumValue
			// children added in the loop appear in the result.
			System.Xml.Linq.XElement internalToPhys = new System.Xml.Linq.XElement(GlbData1_3.Elem.InternalToPhys);
			System.Xml.Linq.XElement enumItem = new System.Xml.Linq.XElement(GlbData1_3.Elem.Enum,
				new System.Xml.Linq.XAttribute(GlbData1_3.Attr.id, GlobalId),
				new System.Xml.Linq.XAttribute(GlbData1_3.Attr.version, "1.0"),
				internalToPhys,
				new System.Xml.Linq.XElement(GlbData1_3.Elem.DataSize, DataSize),
				new System.Xml.Linq.XElement(GlbData1_3.Elem.Name,
					new System.Xml.Linq.XElement(GlbData1_3.Elem.CaptionRef, Name.CaptionRef),
					new System.Xml.Linq.XElement(GlbData1_3.Elem.Caption, Name.ToString(useDefaultCaptions))));

			foreach(KeyValuePair<PrimitiveValue, IdentifierAndCaption> enumValueEntry in enumValueIdentifierAndCaptions) {
				internalToPhys.Add(
					new System.Xml.Linq.XElement(GlbData1_3.Elem.EnumValue,
						new System.Xml.Linq.XAttribute(GlbData1_3.Attr.value, enumValueEntry.Key.ToString()),
						new System.Xml.Linq.XElement(GlbData1_3.Elem.Text,
							new System.Xml.Linq.XElement(GlbData1_3.Elem.Identifier, enumValueEntry.Value.Identifier),
							new System.Xml.Linq.XElement(GlbData1_3.Elem.CaptionRef, enumValueEntry.Value.CaptionPropertyValue.CaptionRef),
							new System.Xml.Linq.XElement(GlbData1_3.Elem.Caption, enumValueEntry.Value.CaptionPropertyValue.ToString(useDefaultCaptions)))));
			}
			// Always a single element, wrapped in a list to fit the IEnumerable return type.
			return new List<System.Xml.Linq.XElement> { enumItem };
		}

		public string Version { get; internal set; }

		/// <summary>
		/// Only an Enum element is accepted; its Value child is read as an int and goes through the
		/// Value setter, so storage and change tracking behave as for any other assignment.
		/// </summary>
		public override void ImportValueItem(System.Xml.Linq.XElement Item) {
			if(!Item.Name.Equals(XmlDefinition.Value.Elem.Enum)) {
				throw new InvalidOperationException(string.Format("Tried to set EnumValue from {0}", Item.Name.LocalName));
			}
			this.Value = (int)Item.Element(XmlDefinition.Value.Elem.Value);
		}

		public override System.Xml.Linq.XElement ExportValueItem() {
			return ExportValueItem(false);
		}
		public override System.Xml.Linq.XElement ExportValueItem(bool useDefaultCaptions) {
			System.Xml.Linq.XElement valueElement = new System.Xml.Linq.XElement(XmlDefinition.Value.Elem.Value, Value.ToString());

			return new System.Xml.Linq.XElement(XmlDefinition.Value.Elem.Enum,
				valueElement,
				CreateNameElement(useDefaultCaptions));
		}

		internal System.Xml.Linq.XElement CreateNameElement() {
			return CreateNameElement(false);
		}
		/// <summary>
		/// Writes the identifier, caption reference and caption of the current value, or only
		/// InvalidEnumValueText as the identifier when the value is not in the map;
		/// useDefaultCaptions is passed to the caption's ToString.
		/// </summary>
		internal System.Xml.Linq.XElement CreateNameElement(bool useDefaultCaptions) {
			IdentifierAndCaption identCap;
			if(EnumIdentifierAndCaptions.TryGetValue(Value, out identCap)) {
				return new System.Xml.Linq.XElement(XmlDefinition.Value.Elem.Name,
					new System.Xml.Linq.XElement(XmlDefinition.Value.Elem.Identifier, identCap.Identifier),
						new System.Xml.Linq.XElement(XmlDefinition.Value.Elem.CaptionRef, identCap.CaptionPropertyValue.CaptionRef),
						new System.Xml.Linq.XElement(XmlDefinition.Value.Elem.Caption, identCap.CaptionPropertyValue.ToString(useDefaultCaptions)));
			}
			return new System.Xml.Linq.XElement(XmlDefinition.Value.Elem.Name, new System.Xml.Linq.XElement(XmlDefinition.Value.Elem.Identifier, InvalidEnumValueText));
		}
	}
}
