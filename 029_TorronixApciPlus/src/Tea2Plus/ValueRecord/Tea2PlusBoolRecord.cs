/*
 * Represents a boolean primitive in the value record tree, with a fixed data size of one, and with
 * values handled by the base primitive record. Values are checked to be bool on assignment and by
 * IsValid, and the context-aware IsValid overload ignores its context. Clone makes a separate
 * record whose storage comes from CloneStorage, while CloneWithSameStorage returns a view on the
 * same storage linked to the first record of the clone chain. Values move to and from XML as a
 * Boolean element.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
  internal class Tea2PlusBoolRecord : Tea2PlusPrimitiveRecord, IBoolRecord
  {
    public Tea2PlusBoolRecord()
    {
      this.PrimitiveDataType = PrimitiveDataType.boolean;
    }
    public Tea2PlusBoolRecord(Tea2PlusValueRecord parent)
      : base(parent)
    {
      this.PrimitiveDataType = PrimitiveDataType.boolean;
    }

    public override bool IsValid(PrimitiveValue value, ParameterContext context, out ValidationResult validationResult)
    {
      return this.IsValid(value, out validationResult);
    }
    public override PrimitiveValue Value
    {
      get
      {
        return base.Value;
      }
      set
      {
        // Only bool values reach the base setter; any other type throws an ArgumentException.
        if (value.Type != typeof(bool))
          throw new ArgumentException("Value must be of type boolean.");
        base.Value = value;
      }
    }

    public override bool IsBool
    {
      get
      {
        return true;
      }
    }

    public override bool DefinitionEquals(IValueRecord other)
    {
      // Any primitive record that reports IsBool matches; nothing else is compared.
      if (other.IsPrimitive && (other as IPrimitiveRecord).IsBool)
        return true;
      return false;
    }

    public override int DataSize
    {
      get { return 1; }
    }

    public override bool Equals(object obj)
    {
      IValueRecord ivr = obj as IValueRecord;
      return ivr != null && this.Equals(ivr);
    }

    public override int GetHashCode()
    {
      // The hash is the numeric value of the data type, so every boolean record gets the same
      // hash.
      return (int)PrimitiveDataType;
    }

    internal override Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord)
    {
      Tea2PlusBoolRecord clone = new Tea2PlusBoolRecord()
      {
        built = this.built,
        PrimitiveDataType = this.PrimitiveDataType,

        clonedRecord = null
      };

      clone.CloneStorage(this, rootRecord);

      return clone;
    }

    internal override object CloneWithSameStorage()
    {
      Tea2PlusBoolRecord clone = new Tea2PlusBoolRecord()
      {
        storage = this.storage,
        PrimitiveDataType = this.PrimitiveDataType,
        built = this.built,

        clonedRecord = clonedRecord == null ? this : clonedRecord,

        parameter = this.parameter,
      };
      return clone;
    }

    public override PrimitiveRecordType PrimitiveRecordType
    {
      get { return PrimitiveRecordType.Boolean; }
    }
    public override bool IsValid(PrimitiveValue value, out ValidationResult validationResult)
    {
      // Null is reported as NullReference and any non-bool type as NotABoolean.
      if(value == null)
      {
        validationResult = ValidationResult.NullReference;
        return false;
      }
      if (value.Type == typeof(bool))
      {
        validationResult = ValidationResult.OK;
        return true;
      }

      validationResult = ValidationResult.NotABoolean;
      return false;
    }

    public override Tea2PlusParameter Parameter
    {
      get { return parameter; }
      set
      {
        // The parameter can be set only once; later assignments are ignored while one is already
        // set.
        if (Parameter == null)
          parameter = value;
      }
    }

    public override System.Xml.Linq.XElement ExportDefinitionItem(XmlVersion dataDefinitionVersion)
    {
      NamespaceAppender ns = new NamespaceAppender(dataDefinitionVersion.Namespace);
      return new System.Xml.Linq.XElement(ns.Get("Boolean"));

    }

    public override System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> ExportGlobalObjectsFromRecord()
    {
      return null;
    }

    public override void ImportValueItem(System.Xml.Linq.XElement item)
    {
      // The explicit bool conversion of XElement parses the element text as an XML boolean and
      // throws on text it cannot read.
      if (item.Name.Equals(XmlDefinition.Value.Elem.Boolean))
        Value = (bool)item;
      else throw new InvalidOperationException("Trying to set Boolean from " + item.Name.LocalName);
    }

    public override System.Xml.Linq.XElement ExportValueItem()
    {
      // The element text comes from the stored PrimitiveValue's ToString.
      return new System.Xml.Linq.XElement(XmlDefinition.Value.Elem.Boolean, Value.ToString());
    }

    public override System.Xml.Linq.XElement ExportValueItem(bool useDefaultCaptions)
    {
      return ExportValueItem();
    }
  }
}
