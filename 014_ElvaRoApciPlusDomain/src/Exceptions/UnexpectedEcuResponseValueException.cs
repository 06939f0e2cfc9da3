using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace ElvaRo.ApciPlus.Exceptions;

/// <summary>
/// A field of the unit's response holds another value than the one requested.
/// </summary>
public class UnexpectedEcuResponseValueException : Exception
{
    public UnexpectedEcuResponseValueException(string field, ServiceIdentifier service, byte expectedValue, byte actualValue)
        : base($"{service} response: {field} is 0x{actualValue:X2}, expected 0x{expectedValue:X2}.")
    {
        Field = field;
        Service = service;
        ExpectedValue = expectedValue;
        ActualValue = actualValue;
    }

    public string Field { get; }

    public ServiceIdentifier Service { get; }

    public byte ExpectedValue { get; }

    public byte ActualValue { get; }
}
