/*
 * Defines a base error for parameter imports that cannot proceed, plus three subtypes. They cover
 * a parameter without a definition, a definition that does not match the XML, and XML that fails
 * to parse. Catching ParameterImportNotPossible handles all four types. Every constructor is
 * internal, so only this assembly creates them, each with text and an optional inner exception.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class ParameterImportNotPossible : Exception
    {
        internal ParameterImportNotPossible(string message)
            : base(message) { }

        internal ParameterImportNotPossible(string message,Exception e)
            : base(message, e) { }
    }

    public class ParameterHasNoDefinitionException : ParameterImportNotPossible
    {
        internal ParameterHasNoDefinitionException(string message)
            : base(message) { }
        internal ParameterHasNoDefinitionException(string message, Exception e)
            : base(message, e) { }
    }

    public class ParameterDefinitionAndXmlMissmatchException : ParameterImportNotPossible
    {
        internal ParameterDefinitionAndXmlMissmatchException(string message)
            : base(message) { }
        internal ParameterDefinitionAndXmlMissmatchException(string message, Exception e)
            : base(message, e) { }
    }

    public class ImportXmlParseException : ParameterImportNotPossible
    {
        internal ImportXmlParseException(string message)
            : base(message) { }
        internal ImportXmlParseException(string message, Exception e)
            : base(message, e) { }
    }
}
