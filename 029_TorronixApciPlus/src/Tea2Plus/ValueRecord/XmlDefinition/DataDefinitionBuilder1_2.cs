/*
 * Builds a value record from a version 1.2 XML data definition by walking the element tree
 * recursively. GetValueRecord clears the caption cache, creates a parameter builder and passes it
 * to BuildByRecordType. That method reads the first child element and picks the record kind from
 * its name. It then calls the matching parameter, struct-member or array-element method on
 * whichever builder interface the passed object implements. Struct, array and bit-field records
 * descend into their own children, struct and array ones through BuildByRecordType again, so
 * nesting follows the XML. Captions and units are looked up in the globals source, and captions
 * with a nonzero reference are cached in texts, which Texts exposes after a build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
	public class DataDefinitionBuilder1_2: IDataDefinitionBuilder
	{

		/// <summary>
		/// Root element used by the parameterless GetValueRecord; each call rebuilds from it.
		/// </summary>
		private XElement Definition;
		IDiagnosticObjectGlobalDataSource globals { get; set; }
		/// <summary>
		/// Caption cache keyed by caption reference, shared by every nested build step so a
		/// reference seen twice yields the same TextPropertyValue instance. Reference 0 is never
		/// stored.
		/// </summary>
		Dictionary<uint, TextPropertyValue> texts = new Dictionary<uint, TextPropertyValue>();

		public DataDefinitionBuilder1_2(XElement definition, IDiagnosticObjectGlobalDataSource diagnosticGlobalDataSource)
		{
			Definition = definition;
			globals = diagnosticGlobalDataSource;
		}

		public IValueRecord GetValueRecord()
		{
			// Reuses the constructor's element, so repeated calls produce independent records but
			// reset Texts each time.
			return GetValueRecord(Definition);
		}

		public IValueRecord GetValueRecord(string xmlDefinition)
		{
			// XElement.Parse throws an XmlException on malformed text before any builder state
			// changes.
			return GetValueRecord(XElement.Parse(xmlDefinition));
		}

		private IValueRecord GetValueRecord(XElement xDefinition)
		{
			// Must run before building so Texts reports only the captions of this record, not of
			// an earlier one.
			texts.Clear();
			Tea2PlusParameterDefinitionBuilder tea2PlusParameterDefinitionBuilder = new Tea2PlusParameterDefinitionBuilder();
			BuildByRecordType(tea2PlusParameterDefinitionBuilder, xDefinition);
			return tea2PlusParameterDefinitionBuilder.ConstructParameterDefinition();
		}


		/// <summary>
		/// Returns a new list each call with only the cached captions, which means nonzero
		/// references; its order is the dictionary's enumeration order.
		/// </summary>
		public List<TextPropertyValue> Texts
		{
			get { return texts.Select(v => v.Value).ToList(); }
		}

		static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(DataDefinitionBuilder1_2)));

		/// <summary>
		/// Takes an object because it serves three builder interfaces, tested in the order
		/// parameter, struct, array; the first match wins. A known kind with a builder matching
		/// none of them returns without doing anything, while an unknown element name throws.
		/// </summary>
		internal void BuildByRecordType(object builder, XElement recordDefinition)
		{
			Check.NotNull.Require(log, builder, "builder");
			Check.NotNull.Require(log, recordDefinition, "recordDefinition");

			// Only the first child is read and any later siblings are ignored; First throws
			// InvalidOperationException if there is none. The namespace comes from this child so
			// all later element lookups use it.
			XElement specificRecordDefinition = recordDefinition.Elements().First();
			NamespaceAppender ns = new NamespaceAppender(specificRecordDefinition.Name.NamespaceName);

			if (ns.AreEqual(specificRecordDefinition, "Boolean"))						//Boolean
			{
				IParameterDefinitionBuilder parameterBuilder = builder as IParameterDefinitionBuilder;
				if (parameterBuilder != null)
				{
					// A Boolean record carries no attributes, so no further build step follows.
					parameterBuilder.BuildBoolDefinition();
					return;
				}

				IStructRecordBuilder structBuilder = builder as IStructRecordBuilder;				
				if (structBuilder != null)
				{
					// The identifier and caption live on the grandparent, the StructElement that
					// wraps the StructDefinition handed in by BuildStructRecord.
					string identifier = GetStructMemberIdentifier(specificRecordDefinition, ns);
					TextPropertyValue caption = GetStructMemberCaption(specificRecordDefinition, ns);
					structBuilder.AddBooleanMember(identifier, caption);
					return;
				}

				IArrayRecordBuilder arrayBuilder = builder as IArrayRecordBuilder;				
				if (arrayBuilder != null)
				{							
					arrayBuilder.SetElementTypeToBoolean();
					return;
				}
			}
			else if (ns.AreEqual(specificRecordDefinition, "Scalar"))					    //Scalar
			{
				IParameterDefinitionBuilder parameterBuilder = builder as IParameterDefinitionBuilder;
				if (parameterBuilder != null)
				{
					BuildScalarRecord(parameterBuilder.BuildScalarDefinition(), specificRecordDefinition, ns);
					return;
				}
				 
				IStructRecordBuilder structBuilder = builder as IStructRecordBuilder;
				if (structBuilder != null)
				{
					string identifier = GetStructMemberIdentifier(specificRecordDefinition, ns);
					TextPropertyValue caption = GetStructMemberCaption(specificRecordDefinition, ns);
					BuildScalarRecord(structBuilder.AddScalarMember(identifier, caption), specificRecordDefinition, ns);
					return;
				}
				 
				IArrayRecordBuilder arrayBuilder = builder as IArrayRecordBuilder;				
				if (arrayBuilder != null)
				{				
					BuildScalarRecord(arrayBuilder.SetElementTypeToScalar(), specificRecordDefinition, ns);
					return;
				}
			}
			else if (ns.AreEqual(specificRecordDefinition, "String"))						//String
			{
				IParameterDefinitionBuilder parameterBuilder = builder as IParameterDefinitionBuilder;
				if (parameterBuilder != null)
				{
					BuildStringRecord(parameterBuilder.BuildStringDefinition(), specificRecordDefinition, ns);
					return;
				}

				IStructRecordBuilder structBuilder = builder as IStructRecordBuilder;
				if (structBuilder != null)
				{
					string identifier = GetStructMemberIdentifier(specificRecordDefinition, ns);
					TextPropertyValue caption = GetStructMemberCaption(specificRecordDefinition, ns);
					BuildStringRecord(structBuilder.AddStringMember(identifier, caption), specificRecordDefinition, ns);
					return;
				}

				IArrayRecordBuilder arrayBuilder = builder as IArrayRecordBuilder;			
				if (arrayBuilder != null)
				{							
					BuildStringRecord(arrayBuilder.SetElementTypeToString(), specificRecordDefinition, ns);
					return;
				}
			}
			else if (ns.AreEqual(specificRecordDefinition, "Enum"))					    //Enum
			{
				IParameterDefinitionBuilder parameterBuilder = builder as IParameterDefinitionBuilder;
				if (parameterBuilder != null)
				{
					// Enum records need no namespace helper: their attributes are read by name and
					// everything else comes from globals.
					BuildEnumRecord(parameterBuilder.BuildEnumDefinition(), specificRecordDefinition);
					return;
				}

				IStructRecordBuilder structBuilder = builder as IStructRecordBuilder;
				if (structBuilder != null)
				{
					string identifier = GetStructMemberIdentifier(specificRecordDefinition, ns);
					TextPropertyValue caption = GetStructMemberCaption(specificRecordDefinition, ns);
					BuildEnumRecord(structBuilder.AddEnumMember(identifier, caption), specificRecordDefinition);
					return;
				}

				IArrayRecordBuilder arrayBuilder = builder as IArrayRecordBuilder;			
				if (arrayBuilder != null)
				{							
					BuildEnumRecord(arrayBuilder.SetElementTypeToEnum(), specificRecordDefinition);
					return;
				}
			}
			else if (ns.AreEqual(specificRecordDefinition, "Struct"))						//Struct
			{
				IParameterDefinitionBuilder parameterBuilder = builder as IParameterDefinitionBuilder;
				if (parameterBuilder != null)
				{
					BuildStructRecord(parameterBuilder.BuildStructDefinition(), specificRecordDefinition, ns);
					return;
				}

				IStructRecordBuilder structBuilder = builder as IStructRecordBuilder;
				if (structBuilder != null)
				{
					string identifier = GetStructMemberIdentifier(specificRecordDefinition, ns);
					TextPropertyValue caption = GetStructMemberCaption(specificRecordDefinition, ns);
					BuildStructRecord(structBuilder.AddStructMember(identifier, caption), specificRecordDefinition, ns);
					return;
				}

				IArrayRecordBuilder arrayBuilder = builder as IArrayRecordBuilder;				
				if (arrayBuilder != null)
				{							
					BuildStructRecord(arrayBuilder.SetElementTypeToStruct(), specificRecordDefinition, ns);
					return;
				}
			}
			else if (ns.AreEqual(specificRecordDefinition, "Array"))						//Array
			{
				IParameterDefinitionBuilder parameterBuilder = builder as IParameterDefinitionBuilder;
				if (parameterBuilder != null)
				{
					BuildArrayRecord(parameterBuilder.BuildArrayDefinition(), specificRecordDefinition, ns);
					return;
				}

				IStructRecordBuilder structBuilder = builder as IStructRecordBuilder;
				if (structBuilder != null)
				{
					string identifier = GetStructMemberIdentifier(specificRecordDefinition, ns);
					TextPropertyValue caption = GetStructMemberCaption(specificRecordDefinition, ns);
					BuildArrayRecord(structBuilder.AddArrayMember(identifier, caption), specificRecordDefinition, ns);
					return;
				}
				
				IArrayRecordBuilder arrayBuilder = builder as IArrayRecordBuilder;				
				if (arrayBuilder != null)
				{							
					BuildArrayRecord(arrayBuilder.SetElementTypeToArray(), specificRecordDefinition, ns);
					return;
				}
			}
			else if (ns.AreEqual(specificRecordDefinition, "BitField"))					//BitField
			{
				IParameterDefinitionBuilder parameterBuilder = builder as IParameterDefinitionBuilder;
				if (parameterBuilder != null)
				{
					BuildBitFieldRecord(parameterBuilder.BuildBitFieldDefinition(), specificRecordDefinition, ns);
					return;
				}

				IStructRecordBuilder structBuilder = builder as IStructRecordBuilder;
				if (structBuilder != null)
				{
					string identifier = GetStructMemberIdentifier(specificRecordDefinition, ns);
					TextPropertyValue caption = GetStructMemberCaption(specificRecordDefinition, ns);
					// Same as the other kinds, split into a local before building the bit-field
					// content.
					IBitFieldRecordBuilder bitFieldDefinition = structBuilder.AddBitFieldMember(identifier, caption);
					BuildBitFieldRecord(bitFieldDefinition, specificRecordDefinition, ns);
					return;
				}

				IArrayRecordBuilder arrayBuilder = builder as IArrayRecordBuilder;				
				if (arrayBuilder != null)
				{							
					BuildBitFieldRecord(arrayBuilder.SetElementTypeToBitField(), specificRecordDefinition, ns);
					return;
				}
			}
			else if (ns.AreEqual(specificRecordDefinition, "Blob"))						//Blob
			{
				IParameterDefinitionBuilder parameterBuilder = builder as IParameterDefinitionBuilder;
				if (parameterBuilder != null)
				{
					BuildBlobRecord(parameterBuilder.BuildBlobDefinition(), specificRecordDefinition);
					return;
				}

				IStructRecordBuilder structBuilder = builder as IStructRecordBuilder;				
				if (structBuilder != null)
				{
					string identifier = GetStructMemberIdentifier(specificRecordDefinition, ns);
					TextPropertyValue caption = GetStructMemberCaption(specificRecordDefinition, ns);
					BuildBlobRecord(structBuilder.AddBlobMember(identifier, caption), specificRecordDefinition);
					return;
				}

				IArrayRecordBuilder arrayBuilder = builder as IArrayRecordBuilder;				
				if (arrayBuilder != null)
				{							
					BuildBlobRecord(arrayBuilder.SetElementTypeToBlob(), specificRecordDefinition);
					return;
				}
			}
			else
			{
				// Any element name not in the list above ends the build with this exception.
				throw new InvalidOperationException("Invalid data");
			}
		}

		private void BuildBlobRecord(IBlobRecordBuilder builder, XElement record)
		{
			// The explicit int conversion of XAttribute throws ArgumentNullException when dataSize
			// is missing and FormatException when it is not an integer.
			builder.Size = (int)record.Attribute(DataDef1_2.Attr.dataSize);
		}

		private void BuildBooleanRecord(IBoolRecordBuilder builder, XElement element)
		{
		}

		private string GetStructMemberIdentifier(XElement recordDefinition, NamespaceAppender ns)
		{
			// Reads the Identifier of the enclosing StructElement, two levels above the record
			// element.
			return (string)ns.ExistingElement(recordDefinition.Parent.Parent, "Identifier");
		}

		/// <summary>
		/// Default text is the Caption, else the Identifier, else empty. A missing CaptionRef
		/// becomes 0, which is still passed to GetCaption but is never cached.
		/// </summary>
		private TextPropertyValue GetStructMemberCaption(XElement recordDefinition, NamespaceAppender ns)
		{
			string defaultValue = "";
			var captionNode = ns.PotentialElement(recordDefinition.Parent.Parent, "Caption");
			if (captionNode != null)
			{
				defaultValue = (string)captionNode;
			}
			else
			{
				var identifierNode = ns.ExistingElement(recordDefinition.Parent.Parent, "Identifier");
				defaultValue = identifierNode != null ? (string)identifierNode : "";
			}
			var captionRefNode = ns.PotentialElement(recordDefinition.Parent.Parent, "CaptionRef");
			uint captionRef = captionRefNode == null ? 0 : (uint)captionRefNode;
			string translatedValue = globals.GetCaption(captionRef);
			return GetTextPropertyValue(defaultValue, translatedValue, captionRef);
		}

		/// <summary>
		/// On a cache hit the stored instance is returned and the new default and translated texts
		/// are ignored. Example: two members with CaptionRef 7 but Caption texts "A" and "B" both
		/// get the instance built with "A".
		/// </summary>
		private TextPropertyValue GetTextPropertyValue(string defaultValue, string translatedValue, uint capRef)
		{
			TextPropertyValue retval;
			if (texts.TryGetValue(capRef, out retval))
			{
				return retval;
			}

			var item = new TextPropertyValue(defaultValue, translatedValue, capRef);
			if (capRef != 0)
			{			
				texts.Add(capRef, item);
			}
			return item;
		}

		/// <summary>
		/// The raw attribute string goes in with the invariant number format, so "1.5" is read the
		/// same way under any machine culture.
		/// </summary>
		private static PrimitiveValue GetInvariantScalar(XElement recordDefinition, XName attributeName)
		{
			return new PrimitiveValue(typeof(string), (string)recordDefinition.Attribute(attributeName), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
		}

		private void BuildScalarRecord(IScalarRecordBuilder scalarBuilder, XElement recordDefinition, NamespaceAppender ns)
		{
			scalarBuilder.DataType = Conversions.GetScalarDataType(recordDefinition.Attribute(DataDef1_2.Attr.datatype));

			scalarBuilder.MinValueInternal = GetInvariantScalar(recordDefinition, DataDef1_2.Attr.minValue);
			scalarBuilder.MaxValueInternal = GetInvariantScalar(recordDefinition, DataDef1_2.Attr.maxValue);

			// Both directions are resolved separately; note the CompuMethod constructor takes
			// internalToPhys first, the reverse of the read order.
			XElement compuMethod = ns.ExistingElement(recordDefinition, "CompuMethod");
			ICompuMethodFormula physToInternal = GetFormula(ns.ExistingElement(compuMethod, "PhysToInternal"), ns);
			ICompuMethodFormula internalToPhys = GetFormula(ns.ExistingElement(compuMethod, "InternalToPhys"), ns);
			scalarBuilder.CompuMethod = new CompuMethod(internalToPhys, physToInternal);

			// The Unit element only names the unit through globalDataRef; factor, offset,
			// decimals, captions and dimension all come from globals under that name.
			var unitName = (string)ns.ExistingElement(recordDefinition, "Unit").Attribute(DataDef1_2.Attr.globalDataRef);

			// The physical dimension is found through the unit, and its caption through the
			// dimension label, so both captions share the cache.
			var physicalDimensionLabel = globals.GetUnitPhysicalDimension(unitName);
			var physicalDimensionCaptionId = globals.GetPhysicalDimensionCaptionId(physicalDimensionLabel);
			var physicalDimensionCaption = GetTextPropertyValue(globals.GetPhysicalDimensionDefaultCaption(physicalDimensionLabel), globals.GetCaption(physicalDimensionCaptionId), physicalDimensionCaptionId);
			var physicalDimension = new PhysicalDimension(physicalDimensionLabel, physicalDimensionCaption);

			var unitCaptionId = globals.GetUnitCaptionId(unitName);
			var unitCaption = GetTextPropertyValue(globals.GetUnitDefaultCaption(unitName), globals.GetCaption(unitCaptionId), unitCaptionId);
			var unit = new Unit(
				unitName,
				unitCaption,
				physicalDimension,
				globals.GetUnitFactorSiToUnit(unitName),
				globals.GetUnitOffsetSiToUnit(unitName),
				globals.GetUnitDeltaNumberOfDecimals(unitName),
				globals.GetUnitInvertCalculationSIToUnit(unitName));

			scalarBuilder.Unit = unit;

			// numberOfDecimals is optional and defaults to 0; int.Parse throws FormatException on
			// a non-integer value.
			scalarBuilder.NumberOfDecimals = recordDefinition.Attribute(DataDef1_2.Attr.numberOfDecimals) != null ? int.Parse(recordDefinition.Attribute(DataDef1_2.Attr.numberOfDecimals).Value) : 0;
		}

		/// <summary>
		/// The category comes from globals and is compared ignoring case: "identical" gives an
		/// identity formula, "linear" or "rational" a linear-rational one, and anything else
		/// throws.
		/// </summary>
		private ICompuMethodFormula GetFormula(XElement compuMethodFormula, NamespaceAppender ns)
		{
			string globalDataRef = (string)compuMethodFormula.Attribute(DataDef1_2.Attr.globalDataRef);
			string faCategory = globals.GetFormulaCategory(globalDataRef);
			if (faCategory.Equals("identical", StringComparison.OrdinalIgnoreCase))
			{
				return new IdenticalCompuMethodFormula(globalDataRef);
			}
			else if (faCategory.Equals("linear", StringComparison.OrdinalIgnoreCase) || faCategory.Equals("rational", StringComparison.OrdinalIgnoreCase))
			{
				return this.GetLinearRationalFormula(compuMethodFormula, faCategory, ns);
			}
			else
			{
				throw new InvalidOperationException(string.Format("computation method not supported: {0}", faCategory));
			}
		}

		/// <summary>
		/// The global expression is normalised into one form, Y = (X + c0) * c1 + c2. When invert is
		/// set, the reciprocal of that form is taken. isReverse marks expressions written for the
		/// opposite direction, which are inverted after construction.
		/// </summary>
		private LinearRationalCompuMethodFormula GetLinearRationalFormula(
			XElement formula, 
			string category,
			NamespaceAppender ns)
		{
			// These defaults make the normal form Y = (X + 0) * 1 + 0, so each case sets only the
			// constants its expression uses.
			PrimitiveValue c1 = 1;
			PrimitiveValue c0 = 0;
			PrimitiveValue c2 = 0;
			bool invert = false;
			bool isReverse = false;

			string globalDataRef = (string)formula.Attribute(DataDef1_2.Attr.globalDataRef);
			string expression = globals.GetFormulaExpression(globalDataRef);
			// Upper-casing makes the match ignore case but not spacing, so "Y = X" matches no case
			// and reaches default.
			switch (expression.ToUpper())
			{
				// C# has no fall-through between cases, so each case jumps explicitly to the
				// shared construction block at "Y=X".
				case "Y=(X+C0)*C1+C2":
					c1 = this.GetConstant(formula, "C1");
					c0 = this.GetConstant(formula, "C0");
					c2 = this.GetConstant(formula, "C2");
					goto case "Y=X";
				// The written expression is stored as a mapping from Y to X: c1 = 1/C1, c0 = -C2,
				// c2 = -C0. Example C1=2, C2=4, C0=1 and Y=10: (10 - 4) * 0.5 - 1 = 2, the same as
				// (10 - 4) / 2 - 1.
				case "X=(Y-C2)/C1-C0":
					c1 = 1 / this.GetConstant(formula, "C1");
					c0 = -this.GetConstant(formula, "C2");
					c2 = -this.GetConstant(formula, "C0");
					goto case "Y=X";
				case "Y=(X+C0)*C1":
					c1 = this.GetConstant(formula, "C1");
					c0 = this.GetConstant(formula, "C0");
					goto case "Y=X";
				// Gives (Y + 0) * (1/C1) - C0, the written expression term for term.
				case "X=Y/C1-C0":
					c1 = 1 / this.GetConstant(formula, "C1");
					c2 = -this.GetConstant(formula, "C0");
					goto case "Y=X";
				case "Y=(X+C0)":
					c0 = this.GetConstant(formula, "C0");
					goto case "Y=X";
				// Negating C0 in the c0 slot yields Y - C0.
				case "X=Y-C0":
					c0 = -this.GetConstant(formula, "C0");
					goto case "Y=X";
				// Here the XML constant C0 fills the c1 slot and C1 fills the c2 slot, so XML
				// names do not match normal-form names.
				case "Y=X*C0+C1":
					c1 = this.GetConstant(formula, "C0");
					c2 = this.GetConstant(formula, "C1");
					goto case "Y=X";
				// Unlike the cases above, this stores the forward form X * C0 + C1 and sets
				// isReverse, leaving GetReverse to produce the written direction.
				case "X=(Y-C1)/C0":
					c1 = this.GetConstant(formula, "C0");
					c2 = this.GetConstant(formula, "C1");
					isReverse = true;
					goto case "Y=X";
				case "Y=X*C0":
					c1 = this.GetConstant(formula, "C0");
					goto case "Y=X";
				case "X=Y/C0":
					c1 = 1 / this.GetConstant(formula, "C0");
					goto case "Y=X";
				// The normal form is built as usual and invert applies the reciprocal: Y = 1 / ((X
				// + C0) * C1 + C2).
				case "Y=1/((X+C0)*C1+C2)":
					c1 = this.GetConstant(formula, "C1");
					c0 = this.GetConstant(formula, "C0");
					c2 = this.GetConstant(formula, "C2");
					invert = true;
					goto case "Y=X";
				// Reversed reciprocal expressions keep the forward constants and set both flags,
				// so the reverse is taken of the inverted form.
				case "X=1/(Y*C1)-C0-C2/C1":
					c1 = this.GetConstant(formula, "C1");
					c0 = this.GetConstant(formula, "C0");
					c2 = this.GetConstant(formula, "C2");
					invert = true; isReverse = true;
					goto case "Y=X";
				case "Y=1/((X+C0)*C1)":
					c1 = this.GetConstant(formula, "C1");
					c0 = this.GetConstant(formula, "C0");
					invert = true;
					goto case "Y=X";
				case "X=1/(Y*C1)-C0":
					c1 = this.GetConstant(formula, "C1");
					c0 = this.GetConstant(formula, "C0");
					invert = true; isReverse = true;
					goto case "Y=X";
				case "Y=1/(X+C0)":
					c0 = this.GetConstant(formula, "C0");
					invert = true;
					goto case "Y=X";
				case "X=1/Y-C0":
					c0 = this.GetConstant(formula, "C0");
					invert = true; isReverse = true;
					goto case "Y=X";
				case "Y=1/(X*C0+C1)":
					c1 = this.GetConstant(formula, "C0");
					c2 = this.GetConstant(formula, "C1");
					invert = true;
					goto case "Y=X";
				case "X=1/(Y*C0)-C1/C0":
					c1 = this.GetConstant(formula, "C0");
					c2 = this.GetConstant(formula, "C1");
					invert = true; isReverse = true;
					goto case "Y=X";
				case "Y=1/(X*C0)":
					c1 = this.GetConstant(formula, "C0");
					invert = true;
					goto case "Y=X";
				case "X=1/(Y*C0)":
					c1 = this.GetConstant(formula, "C0");
					invert = true; isReverse = true;
					goto case "Y=X";
				// Y = 1/X and X = 1/Y give the same result because the reciprocal is its own
				// inverse, so neither sets isReverse.
				case "Y=1/X":
					invert = true;
					goto case "Y=X";
				case "X=1/Y":
					invert = true;
					goto case "Y=X";
				// Shared tail for every supported expression: construct, reverse if flagged, then
				// attach constants, expression and category.
				case "Y=X":
				case "X=Y":
					var fa = new LinearRationalCompuMethodFormula(c1, c0, c2, invert, globalDataRef);
					if (isReverse)
					{
						fa = fa.GetReverse();
					}
					// FormulaConstants receives the raw XML constants by their own names, not the
					// normalised c0, c1, c2 values.
					AddConstants(fa.FormulaConstants, formula, ns);
					// The original expression text is kept, not the upper-cased copy used for
					// matching.
					fa.Expression = expression;
					fa.Category = category;
					return fa;
				default:
					// Any expression not listed, including spaced variants, is rejected here.
					throw new NotSupportedException(string.Format("Format string '{0}' not supported.", expression));
			}
		}

		/// <summary>
		/// Adds every Constant child by name; Dictionary.Add throws ArgumentException when two
		/// constants share a name, and the double conversion throws when value is missing or not
		/// numeric.
		/// </summary>
		private void AddConstants(Dictionary<string, double> dictionary, XElement formula, NamespaceAppender ns)
		{
			var constants = ns.Elements(formula, "Constant");
			foreach (var constant in constants)
			{
				var constantName = (string)constant.Attribute(DataDef1_2.Attr.constantName);
				var constantValue = (double)constant.Attribute(DataDef1_2.Attr.value);
				dictionary.Add(constantName, constantValue);
			}
		}

		/// <summary>
		/// Searches all child elements, not only Constant ones, for the first whose constantName
		/// equals the name ignoring case; First throws InvalidOperationException when none matches.
		/// </summary>
		private PrimitiveValue GetConstant(XElement formula, string name)
		{
			Check.NotNull.Require(log, formula, "formula");

			return (PrimitiveValue)(double)formula.Elements().First(c => ((string)c.Attribute(DataDef1_2.Attr.constantName)).Equals(name, System.StringComparison.OrdinalIgnoreCase)).Attribute(DataDef1_2.Attr.value);
		}

		/// <summary>
		/// Everything but the globalDataRef comes from globals: the data size chooses an unsigned
		/// scalar type, and the enum name and each value caption go through the caption cache.
		/// </summary>
		private void BuildEnumRecord(IEnumRecordBuilder enumBuilder, XElement recordDefinition)
		{
			var globalDataRef = (string)recordDefinition.Attribute(DataDef1_2.Attr.globalDataRef);
			var values = globals.GetEnumValues(globalDataRef);
			var enumName = globals.GetEnumName(globalDataRef);
			enumBuilder.DataType = Conversions.GetScalarUnsignedType(globals.GetEnumDataSize(globalDataRef));
			enumBuilder.GlobalId = globalDataRef;
			var text = GetTextPropertyValue(enumName.Caption, globals.GetCaption(enumName.CaptionRef), enumName.CaptionRef);
			enumBuilder.Name = text;
			// Values are added in the order globals returns them.
			foreach (var item in values)
			{
				var v = GetTextPropertyValue(item.DefaultCaption, globals.GetCaption(item.CaptionId), item.CaptionId);
				enumBuilder.AddEnumValue(item.Value, v, item.Identifier);
			}
		}

		/// <summary>
		/// encoding and dataSize are required; InputValidation is optional, and when present
		/// without a regularExpression attribute the validation is set to null.
		/// </summary>
		private void BuildStringRecord(IStringRecordBuilder stringBuilder, XElement recordDefinition, NamespaceAppender ns)
		{
			stringBuilder.DataType = Conversions.GetEncoding((string)recordDefinition.Attribute(DataDef1_2.Attr.encoding));
			stringBuilder.DataSize = (int)recordDefinition.Attribute(DataDef1_2.Attr.dataSize);

			var ipvNode = ns.PotentialElement(recordDefinition, "InputValidation");
			if (ipvNode != null)
			{
				stringBuilder.InputValidation = (string)ipvNode.Attribute(DataDef1_2.Attr.regularExpression);
			}
		}

		/// <summary>
		/// Each member's StructDefinition is passed back with the same struct builder, so members
		/// are added in document order and read their identifier and caption two levels up.
		/// </summary>
		private void BuildStructRecord(IStructRecordBuilder structBuilder, XElement recordDefinition, NamespaceAppender ns)
		{
			IEnumerable<XElement> structElements = ns.Elements(recordDefinition, "StructElement");
			foreach (var element in structElements)
			{
				BuildByRecordType(structBuilder, ns.ExistingElement(element, "StructDefinition"));
			}
		}

		/// <summary>
		/// Length is required while axisParameter becomes null when absent. The ArrayElement's
		/// first child sets the element type through the array builder branch of BuildByRecordType.
		/// </summary>
		private void BuildArrayRecord(IArrayRecordBuilder arrayBuilder, XElement recordDefinition, NamespaceAppender ns)
		{
			arrayBuilder.Length = (int)recordDefinition.Attribute(DataDef1_2.Attr.length);
			arrayBuilder.AxisParameterCode = (string)recordDefinition.Attribute(DataDef1_2.Attr.axisParameter);
			XElement arrayElement = ns.ExistingElement(recordDefinition, "ArrayElement");
			BuildByRecordType(arrayBuilder, arrayElement);
		}

		/// <summary>
		/// Each BitFieldElement becomes a sub-record at its start bit and bit length, with an
		/// enumeration filled from its EnumValue children.
		/// </summary>
		private void BuildBitFieldRecord(IBitFieldRecordBuilder bitFieldBuilder, XElement recordDefinition, NamespaceAppender ns)
		{
			
			bitFieldBuilder.DataSize = (int)recordDefinition.Attribute(DataDef1_2.Attr.dataSize);
			
			XElement bitFieldElements = ns.ExistingElement(recordDefinition, "BitFieldElements");
			
			foreach (var element in ns.Elements(bitFieldElements, "BitFieldElement"))
			{
				var captionNode = ns.PotentialElement(element, "Caption");
				// Unlike struct members, a bit-field element without Caption defaults to empty
				// text rather than its Identifier.
				string defaultValue = captionNode != null ? (string)captionNode : "";
				var identifier = (string)ns.ExistingElement(element, "Identifier");
				// CaptionRef is read as required here, with no fallback to 0.
				uint captionId = (uint)ns.ExistingElement(element, "CaptionRef");
				TextPropertyValue caption = GetTextPropertyValue(defaultValue, globals.GetCaption(captionId), captionId);
				IEnumRecordBuilder enumDefinitionBuilder = bitFieldBuilder.AddRecordAndEnumeration(identifier, caption, (int)element.Attribute(DataDef1_2.Attr.startBit),
					(int)element.Attribute(DataDef1_2.Attr.lengthInBits));
				
				foreach (var enumElement in ns.Elements(element, "EnumValue"))
				{
					// Each enum value's texts sit in a Text child; its caption falls back to the
					// Identifier when Caption is missing.
					var textNode = ns.ExistingElement(enumElement, "Text");
					var capNode = ns.PotentialElement(textNode, "Caption");
					string enumDefaultValue = "";
					if (capNode != null)
					{
						enumDefaultValue = (string)capNode;
					}
					else
					{
						var identifierNode = ns.ExistingElement(textNode, "Identifier");
						enumDefaultValue = identifierNode != null ? (string)identifierNode : "";
					}
					uint enumCaptionId = (uint)ns.ExistingElement(textNode, "CaptionRef");
					var enumCaption = GetTextPropertyValue(enumDefaultValue, globals.GetCaption(enumCaptionId), enumCaptionId);
					var enumIdentifier = (string)ns.ExistingElement(textNode, "Identifier");
					// The value attribute is read as uint and paired with the value's caption and
					// identifier.
					enumDefinitionBuilder.AddEnumValue((uint)enumElement.Attribute(DataDef1_2.Attr.value), enumCaption, enumIdentifier);

				}
			}
		}
	}
}
