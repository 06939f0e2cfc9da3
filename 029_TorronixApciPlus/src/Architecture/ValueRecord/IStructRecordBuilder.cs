/*
 * Builder for struct records that enumerates the builders of its members. Each Add method takes a
 * member name and a text, and returns a builder of the matching record kind. The caller then
 * configures that member through the returned builder.
 */
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal interface IStructRecordBuilder
        : IValueRecordBuilder, IEnumerable<IValueRecordBuilder>
    {
        IScalarRecordBuilder AddScalarMember(string name1, TextPropertyValue text);
        IEnumRecordBuilder AddEnumMember(string name1, TextPropertyValue text);
        IStringRecordBuilder AddStringMember(string name1, TextPropertyValue text);
        IBitFieldRecordBuilder AddBitFieldMember(string name1, TextPropertyValue text);
        IStructRecordBuilder AddStructMember(string name1, TextPropertyValue text);
        IArrayRecordBuilder AddArrayMember(string name1, TextPropertyValue text);
        IBlobRecordBuilder AddBlobMember(string name1, TextPropertyValue text);
        IBoolRecordBuilder AddBooleanMember(string name1, TextPropertyValue text);
        /// <summary>
        /// Remove identifies the member by a TextPropertyValue, while RemoveAll takes no argument.
        /// </summary>
        void Remove(TextPropertyValue name);
        void RemoveAll();
    }
}
