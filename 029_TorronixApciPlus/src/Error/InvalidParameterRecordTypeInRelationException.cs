/*
 * Raised when a parameter in a relation is not a scalar record. The message quotes the parameter's
 * Id.Code, so a null parameter or id throws while the message is built.
 */
using System;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    public class InvalidParameterRecordTypeInRelationException : Exception
    {
        internal InvalidParameterRecordTypeInRelationException(IParameter parameter) : base(CreateMessage(parameter))
        {
        }

        private static string CreateMessage(IParameter parameter)
        {
            return "Parameter \"" + parameter.Id.Code + "\" is not a scalar record, which is the only type supported in a parameter relation.";
        }
    }
}
