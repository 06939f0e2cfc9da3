using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace ElvaRo.ApciPlus.Exceptions;

/// <summary>
/// A field of the unit's response has another length than the service defines.
/// </summary>
public class UnexpectedEcuResponseLengthException : Exception
{
    public UnexpectedEcuResponseLengthException(string field, ServiceIdentifier service, int expectedLength, int actualLength)
        : base($"{service} response: {field} has {actualLength} bytes, expected {expectedLength}.")
    {
        Field = field;
        Service = service;
        ExpectedLength = expectedLength;
        ActualLength = actualLength;
    }

    public string Field { get; }

    public ServiceIdentifier Service { get; }

    public int ExpectedLength { get; }

    public int ActualLength { get; }
}
