/*
 * Lets a caller choose one kind of definition. Each Build...Definition call creates the matching
 * builder, remembers that builder's record and returns the builder for filling in.
 * ConstructParameterDefinition then validates the remembered record and returns it. A later Build
 * call replaces the remembered record, so only the last one is constructed.
 */
namespace Torronix.ApciPlus.Tea2Plus.ValueRecord {
	using System;
	using Architecture.ValueRecord;

	internal sealed class Tea2PlusParameterDefinitionBuilder : IParameterDefinitionBuilder {
		private Tea2PlusValueRecord record;

		public Tea2PlusParameterDefinitionBuilder() {
			record = null;
		}

		public IScalarRecordBuilder BuildScalarDefinition() {
			Tea2PlusScalarRecordBuilder builder = new Tea2PlusScalarRecordBuilder();
			record = builder.Record;
			return builder;
		}

		public IEnumRecordBuilder BuildEnumDefinition() {
			Tea2PlusEnumRecordBuilder builder = new Tea2PlusEnumRecordBuilder();
			record = builder.Record;
			return builder;
		}

		public IStringRecordBuilder BuildStringDefinition() {
			Tea2PlusStringRecordBuilder builder = new Tea2PlusStringRecordBuilder();
			record = builder.Record;
			return builder;
		}

		public IBitFieldRecordBuilder BuildBitFieldDefinition() {
			Tea2PlusBitFieldRecordBuilder builder = new Tea2PlusBitFieldRecordBuilder();
			record = builder.Record;
			return builder;
		}

		public IStructRecordBuilder BuildStructDefinition() {
			Tea2PlusStructRecordBuilder builder = new Tea2PlusStructRecordBuilder();
			record = builder.Record;
			return builder;
		}

		public IArrayRecordBuilder BuildArrayDefinition() {
			Tea2PlusArrayRecordBuilder builder = new Tea2PlusArrayRecordBuilder();
			record = builder.Record;
			return builder;
		}

		public IBlobRecordBuilder BuildBlobDefinition() {
			Tea2PlusBlobRecordBuilder builder = new Tea2PlusBlobRecordBuilder();
			record = builder.Record;
			return builder;
		}

		public IBoolRecordBuilder BuildBoolDefinition() {
			Tea2PlusBoolRecordBuilder builder = new Tea2PlusBoolRecordBuilder();
			record = builder.Record;
			return builder;
		}

		/// <summary>
		/// Fails unless a Build call came first. BuildParameterDefinition runs the record's own
		/// checks, such as a non-empty value list for enums and a data type other than None for
		/// primitives, and the same record object is returned.
		/// </summary>
		public IValueRecord ConstructParameterDefinition() {
			if(record == null) {
				throw new InvalidOperationException("Parameter definition not built using Build...Definition()!");
			}
			record.BuildParameterDefinition();
			return record;

		}
	}
}
