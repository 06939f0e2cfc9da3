/*
 * Defines the error codes a calibration mode request can return, and a results collection that
 * exposes one such code.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Error code received in a response to a calibration mode request
/// </summary>
public enum ActivationErrorCode
{
    /// <summary>
    /// Zero means success; the other members name rejection reasons, ending with a general reject
    /// at 0x0A.
    /// </summary>
    Ok = 0,
    AlreadyInCalibrationMode = 0x01,
    ConditionsNotCorrect = 0x02,
    WrongPinCode = 0x03,
    WrongPinCodeCardLocked = 0x04,
    IncorrectMessageLengthRequestSeed = 0x05,
    IncorrectMessageLengthSendKey = 0x06,
    ValueOfAccessTypeNotValidRequestSeed = 0x07,
    ValueOfAccessTypeNotValidSendKey = 0x08,
    PinNotNeededOrAlreadyThere = 0x09,

    GeneralReject = 0x0A
}

public interface IActivationResults : IResults, IEnumerable
{
    ActivationErrorCode Code { get; }
}
