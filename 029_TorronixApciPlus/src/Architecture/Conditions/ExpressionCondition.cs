/*
 * Holds a named condition built from a parsed expression and reads and writes it as XML. ReadXml
 * passes the element text to ExpressionParser; if parsing throws, the raw text is kept in
 * unparsedText, so ToString and WriteXml still emit it unchanged. Check evaluates the expression
 * against a Context.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Conditions
{
	[Serializable]
	[DynamicallyAccessedMembers(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicConstructors)]
	internal class ExpressionCondition : ICondition, IApciPlusXmlSerializable
	{
		#region Constructors

		public ExpressionCondition()
		{
			this.expression = null;
			this.name = "";
		}

		public ExpressionCondition(IExpression expression)
		{
			this.expression = expression;
			this.name = "";
		}

		public ExpressionCondition(IExpression expression, string name)
		{
			this.expression = expression;
			this.name = name;
		}

		#endregion Constructors

		#region Attributes
		string name;

		#endregion Attributes

		#region ICondition Members

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

        IExpression expression;

		/// <summary>
		/// Binary serialization drops this field, so a condition whose text failed to parse loses
		/// that text when copied that way.
		/// </summary>
		[NonSerialized]
		string unparsedText;

		public IExpression Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		public bool Check(Context context)
		{
			try
			{
				// A null result converts to false. A result that cannot convert throws and is
				// caught, and so does a null expression, so Check reports false instead of
				// failing.
				return Convert.ToBoolean(this.expression.Evaluate(context));
			}
			catch (Exception)
			{
				return false;
			}
		}

		public override string ToString()
		{
			return expression != null ? expression.ToString() : unparsedText;
		}

		#endregion ICondition Members

		#region IApciPlusXmlSerializable Members

		void IApciPlusXmlSerializable.ReadXml(XmlReader reader)
		{
			// Skips nodes until the ExpressionCondition start element; running out of input throws
			// ArgumentException.
			while (!reader.IsStartElement() || !reader.LocalName.Equals("ExpressionCondition"))
            {
                if (!reader.Read())
                {
                    throw new System.ArgumentException("Invalid xml", "reader");
				}
            }

            this.name = reader.GetAttribute("name");
			
			reader.ReadStartElement("ExpressionCondition", "");

			string expressionText = reader.ReadString();
            try
            {
				expression = ExpressionParser.Parse(expressionText);
				// Cleared so that text from an earlier failed read does not linger.
				unparsedText = null;
			}
			catch (Exception)
			{
                expression = null;
				unparsedText = expressionText;
			}

			reader.ReadEndElement();
		}

		void IApciPlusXmlSerializable.WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("ExpressionCondition");
			writer.WriteAttributeString("name", this.name);
			writer.WriteAttributeString("type", this.GetType().AssemblyQualifiedName);
			writer.WriteString(expression != null ? expression.ToString() : unparsedText);
			writer.WriteEndElement();
		}

		#endregion
	}
}
