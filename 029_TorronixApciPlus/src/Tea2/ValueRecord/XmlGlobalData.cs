/*
 * Reads the global data XML and answers lookups for enums, units and physical dimensions by
 * numeric code. The constructor loads the document once and keeps the Enum, Unit and
 * PhysicalDimension children of its root as deferred queries. Each lookup then scans the matching
 * sequence for an element whose id equals the code and builds its result from child elements. A
 * null string gives empty collections, so every later lookup throws instead of the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using PhysicalDimension = Torronix.ApciPlus.Architecture.ValueRecord.PhysicalDimension;
using Unit = Torronix.ApciPlus.Architecture.ValueRecord.Unit;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2.ValueRecord
{
	internal class XmlGlobalData : IGlobalData
	{
		/// <summary>
		/// These hold LINQ to XML query results, not lists, so each lookup walks the root's
		/// children of the loaded document again.
		/// </summary>
		private IEnumerable<XElement> enums;
		private IEnumerable<XElement> units;
		private IEnumerable<XElement> physicalDimensions;

		public XmlGlobalData(string xml)
		{
			if (xml == null)
			{
				AddEmptyCollections();
				return;
			}
			var doc = XDocument.Load(new StringReader(xml));
			// The root must be Tea2GlobalData in the global data namespace; the right local name
			// in another namespace is rejected too.
			if (doc.Root.Name.Equals(XmlDefinition.GlbData1_0.Elem.Tea2GlobalData))
			{
				AddEnums(doc.Root.Elements(XmlDefinition.GlbData1_0.Elem.Enum));
				AddUnits(doc.Root.Elements(XmlDefinition.GlbData1_0.Elem.Unit));
				AddPhysicalDimensions(doc.Root.Elements(XmlDefinition.GlbData1_0.Elem.PhysicalDimension));
			}
			else throw new XmlException("Invalid namespace or root element.");
		}

		private void AddPhysicalDimensions(IEnumerable<XElement> dimensions)
		{
			physicalDimensions = dimensions;
		}

		private void AddUnits(IEnumerable<XElement> units)
		{
			this.units = units;
		}

		private void AddEnums(IEnumerable<XElement> enums)
		{
			this.enums = enums;
		}

		private void AddEmptyCollections()
		{
			enums = new List<XElement>();
			units = new List<XElement>();
			physicalDimensions = new List<XElement>();
		}

		PhysicalDimension GetPhysicalDimension(byte quantityCode)
		{
			// The int cast throws if an element has no id, so a malformed entry ahead of the match
			// stops the search.
			var pd = physicalDimensions.FirstOrDefault(x => (int)x.Attribute(XmlDefinition.GlbData1_0.Attr.id) == quantityCode);
			if (pd == null) throw new XmlException(string.Format("Can't find PhysicalDimension(quantity) with code {0}", quantityCode));
			return new PhysicalDimension(quantityCode.ToString(), new TextPropertyValue((string)pd.Element(XmlDefinition.GlbData1_0.Elem.Name)), true);
		}

		/// <summary>
		/// Both codes must match. For unitCode 3 and quantityCode 7, it needs a Unit with id 3
		/// whose PhysicalDimension child has globalDataRef 7, then a PhysicalDimension with id 7.
		/// Either miss throws XmlException.
		/// </summary>
		public Unit GetUnit(byte unitCode, byte quantityCode)
		{
			var res = units.Where(x => 
				(int)x.Attribute(XmlDefinition.GlbData1_0.Attr.id) == unitCode &&
				(int)x.Element(XmlDefinition.GlbData1_0.Elem.PhysicalDimension).Attribute(XmlDefinition.GlbData1_0.Attr.globalDataRef) == quantityCode
				);
			if (res.Any())
			{
				var userString = (string)res.First().Element(XmlDefinition.GlbData1_0.Elem.Name);
				return new Unit(unitCode.ToString(), new TextPropertyValue(userString), GetPhysicalDimension(quantityCode), true);
			}
			throw new XmlException(string.Format("Can't find Unit code {0} in quantity {1}", unitCode, quantityCode));
		}

		/// <summary>
		/// First throws InvalidOperationException when no enum has the code; a matching enum
		/// without Name gives null.
		/// </summary>
		public string GetEnumCaption(int enumCode)
		{
			return enums.Where(es => (int)es.Attribute(XmlDefinition.GlbData1_0.Attr.id) == enumCode)
						.Select(es => (string)es.Element(XmlDefinition.GlbData1_0.Elem.Name))
						.First();
		}

		public byte GetEnumDataSize(int enumCode)
		{
			return (byte)enums.Where(es => (int)es.Attribute(XmlDefinition.GlbData1_0.Attr.id) == enumCode)
						.Select(es => (int)es.Element(XmlDefinition.GlbData1_0.Elem.DataSize))
						.First();
		}

		/// <summary>
		/// Only the first enum with the code is used. Each EnumValue yields a physical value from
		/// its value attribute, plus a caption and internal code from its Text child's Caption and
		/// Identifier.
		/// </summary>
		public List<EnumValue> GetEnumValues(int enumCode)
		{
			var e2p = enums.Where(es => (int)es.Attribute(XmlDefinition.GlbData1_0.Attr.id) == enumCode)
				.Select(es => es.Element(XmlDefinition.GlbData1_0.Elem.InternalToPhys));
			if (!e2p.Any())
				throw new XmlException(string.Format("Cant find enum with code {0}", enumCode));
			var values = e2p.First().Elements(XmlDefinition.GlbData1_0.Elem.EnumValue);
			var res = new List<EnumValue>();
			foreach (var v in values)
			{
				var phyValue = (double)v.Attribute(XmlDefinition.GlbData1_0.Attr.value);
				var text = v.Element(XmlDefinition.GlbData1_0.Elem.Text);
				var caption = (string)text.Element(XmlDefinition.GlbData1_0.Elem.Caption);
				var internalValue = (byte)(int)text.Element(XmlDefinition.GlbData1_0.Elem.Identifier);
				res.Add(new EnumValue { caption = caption, enumValueCode = internalValue, value = phyValue });
			}
			return res;
		}

	}
}
