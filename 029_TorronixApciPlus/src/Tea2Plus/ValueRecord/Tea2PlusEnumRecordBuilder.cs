/*
 * Creates an enum record, optionally under a parent, and fills its data type, GlobalId, name and
 * value list through the record's own properties.
 */
namespace Torronix.ApciPlus.Tea2Plus.ValueRecord {
	using System.Collections.Generic;
	using Architecture.Entities;
	using Architecture.ValueRecord;

	internal sealed class Tea2PlusEnumRecordBuilder : IPrimitiveRecordBuilder, IEnumRecordBuilder {
		public Tea2PlusEnumRecordBuilder() {
			Record = new Tea2PlusEnumRecord();
		}

		public Tea2PlusEnumRecordBuilder(Tea2PlusValueRecord parent) {
			Record = new Tea2PlusEnumRecord(parent);
		}

		public PrimitiveDataType DataType {
			get { return Record.PrimitiveDataType; }
			set {
				Record.PrimitiveDataType = value;
			}
		}

		public string GlobalId {
			get { return Record.GlobalId; }
			set { Record.GlobalId = value; }
		}

		/// <summary>
		/// Copies each map, adds the entry and assigns the map back, because the record's map
		/// getters return copies. Dictionary.Add throws on a duplicate identifier before anything
		/// has changed, and on a duplicate value after the identifier map has already been written
		/// back.
		/// </summary>
		public void AddEnumValue(PrimitiveValue value, TextPropertyValue caption, string identifier) {
			IDictionary<string, PrimitiveValue> identifierAndValue = Record.EnumValuesByIdentifier;
			identifierAndValue.Add(identifier, value);
			Record.EnumValuesByIdentifier = identifierAndValue;

			IDictionary<PrimitiveValue, IdentifierAndCaption> valueAndIdentifierAndCaption = Record.EnumIdentifierAndCaptions;
			valueAndIdentifierAndCaption.Add(value, new IdentifierAndCaption(identifier, caption));
			Record.EnumIdentifierAndCaptions = valueAndIdentifierAndCaption;
		}

		public TextPropertyValue Name {
			get { return Record.Name; }
			set { Record.Name = value; }
		}

		/// <summary>
		/// Replaces both maps with empty ones, leaving the data type, GlobalId and name as they
		/// were.
		/// </summary>
		public void ClearEnumValues() {
			Record.EnumIdentifierAndCaptions = new Dictionary<PrimitiveValue, IdentifierAndCaption>();
			Record.EnumValuesByIdentifier = new Dictionary<string, PrimitiveValue>();
		}

		IValueRecord IValueRecordBuilder.Record {
			get { return Record; }
		}

		public Tea2PlusEnumRecord Record {
			get;
		}
	}
}
