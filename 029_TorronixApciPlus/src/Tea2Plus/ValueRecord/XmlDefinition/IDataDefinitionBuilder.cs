/*
 * Builds a value record with or without an XML definition string and exposes the text property
 * values it collected.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;

public interface IDataDefinitionBuilder
{
    IValueRecord GetValueRecord();

    IValueRecord GetValueRecord(string xmlDefinition);

    List<TextPropertyValue> Texts { get; }
}
