using System;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
	/// <summary>
	/// Throws a signals exception if export is not possible.
	/// </summary>
	public class ValueExportNotPossible : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ValueExportNotPossible"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="message">
		///     Additional message info.
		/// </param>
		public ValueExportNotPossible(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueExportNotPossible"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="message">
		///     Additional message info.
		/// </param>
		/// <param name="e">
		///     Inner exception.
		/// </param>
		public ValueExportNotPossible(string message, Exception e)
			: base(message, e)
		{
		}
	}

	/// <summary>
	/// Throws a signals exception if import is not possible.
	/// </summary>
	public class ValueImportNotPossible : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ValueImportNotPossible"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="message">
		///     Additional message info.
		/// </param>
		internal ValueImportNotPossible(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueImportNotPossible"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="message">
		///     Additional message info.
		/// </param>
		/// <param name="e">
		///     Inner exception.
		/// </param>
		internal ValueImportNotPossible(string message, Exception e)
			: base(message, e)
		{
		}
	}

	/// <summary>
	/// Throws a value exception if export does not match the definition.
	/// </summary>
	public class ValueDefinitionAndXmlMismatchException : ValueImportNotPossible
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ValueDefinitionAndXmlMismatchException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="message">
		///     Additional message info.
		/// </param>
		internal ValueDefinitionAndXmlMismatchException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueDefinitionAndXmlMismatchException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="message">
		///     Additional message info.
		/// </param>
		/// <param name="e">
		///     Inner exception.
		/// </param>
		internal ValueDefinitionAndXmlMismatchException(string message, Exception e)
			: base(message, e)
		{
		}
	}

	/// <summary>
	/// Throws an exception if import yielded a problem.
	/// </summary>
	public class ImportValueXMLException : ValueImportNotPossible
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImportValueXMLException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="message">
		///     Additional message info.
		/// </param>
		public ImportValueXMLException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportValueXMLException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="message">
		///     Additional message info.
		/// </param>
		/// <param name="e">
		///     Inner exception.
		/// </param>
		public ImportValueXMLException(string message, Exception e)
			: base(message, e)
		{
		}
	}
}
