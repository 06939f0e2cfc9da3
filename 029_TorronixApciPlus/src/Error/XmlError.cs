using System;

namespace Torronix.ApciPlus.Error
{
	/// <summary>
	/// This exception will be thrown if there is an error during parsing of the XML files.
	/// </summary>
	public class XmlParseException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlParseException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="fileName">
		///     The file name.
		/// </param>
		/// <param name="message">
		///     Additional message info.
		/// </param>
		/// <param name="innerException">
		///     Inner exception.
		/// </param>
		internal XmlParseException(string fileName, string message, Exception innerException)
			: base(message, innerException)
		{
			// The file name is stored apart from the message so callers can report which file
			// failed.
			FileName = fileName;
		}

		/// <summary>
		/// Gets the file name.
		/// </summary>
		public string FileName { get; private set; }
	}

	/// <summary>
	/// This exception will be thrown if there is a tag missing in the XML files.
	/// </summary>
	public class XmlMissingTagException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlMissingTagException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="tagName">
		///     Tag name.
		/// </param>
		/// <param name="message">
		///     Additional message info.
		/// </param>
		internal XmlMissingTagException(string tagName, string message)
			: base(message)
		{
			// Carries the name of the missing tag separately from the free-text message.
			Tag = tagName;
		}

		/// <summary>
		/// Gets the tag.
		/// </summary>
		public string Tag { get; private set; }
	}

	/// <summary>
	/// This exception will be thrown if tag not as expected found in the XML files.
	/// </summary>
	public class XmlInvalidTagException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlInvalidTagException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="tagName">
		///     Tag name.
		/// </param>
		/// <param name="message">
		///     Additional message info.
		/// </param>
		internal XmlInvalidTagException(string tagName, string message)
			: base(message)
		{
			// Carries the name of the unexpected tag separately from the free-text message.
			Tag = tagName;
		}

		/// <summary>
		/// Gets the tag.
		/// </summary>
		public string Tag { get; private set; }
	}

	/// <summary>
	/// This exception will be thrown if XML tag value is out of range.
	/// </summary>
	public class XmlElementOutOfRangeException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlElementOutOfRangeException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="element">
		///     The element name.
		/// </param>
		/// <param name="value">
		///     The element value.
		/// </param>
		/// <param name="message">
		///     Additional message info.
		/// </param>
		internal XmlElementOutOfRangeException(string element, string value, string message)
			: base(message)
		{
			// Element and value are both kept as strings, so callers get the raw text even when it
			// could not be parsed.
			Element = element;
			// Value holds the out-of-range text exactly as it was read.
			Value = value;
		}

		/// <summary>
		/// Gets the element.
		/// </summary>
		public string Element { get; private set; }

		/// <summary>
		/// Gets the value.
		/// </summary>
		public string Value { get; private set; }
	}

	/// <summary>
	/// This exception will be thrown if XML schema does not exists.
	/// </summary>
	public class XmlSchemaNotExistingException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlSchemaNotExistingException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="schema">
		///     The XML schema.
		/// </param>
		/// <param name="message">
		///     Additional message info.
		/// </param>
		internal XmlSchemaNotExistingException(string schema, string message)
			: base(message)
		{
			// Names the schema that could not be found, separate from the message.
			Schema = schema;
		}

		/// <summary>
		/// Gets the schema.
		/// </summary>
		public string Schema { get; private set; }
	}
}
