/*
 * Describes a slice of a parameter's data, given as an offset and a byte count, and checks at
 * construction that the slice fits the parameter's binding. A DID binding is checked before an
 * address binding, so a parameter with both is validated as a DID, and one with neither throws
 * ArgumentException.
 */
using System;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.DefineDynamicDataIdentifierRequest;

public class RangedParameter
{
  public RangedParameter(Tea2PlusParameter parameter, UInt32 offset, UInt32 dataSize)
  {
    Parameter = parameter;
    Offset = offset;
    DataSize = dataSize;
    ValidateInputData();
  }

  /// <summary>
  /// Covers the whole parameter from offset 0. The size is taken from the binding instead of being
  /// checked against it.
  /// </summary>
  public RangedParameter(Tea2PlusParameter parameter)
  {
    Parameter = parameter;
    Offset = 0;
    DataSize = ValidateRangeForParameter();
  }

  private void ValidateInputData()
  {
    if (Parameter.ParameterBinding.GetDIDBinding() is not null)
    {
      ValidateDidInRange();
    }
    else if (Parameter.ParameterBinding.GetAddressBinding() is not null)
    {
      ValidateMemoryInRange();
    }
    else
    {
      throw new ArgumentException("Parameter must contain binding");
    }
  }

  private void ValidateMemoryInRange()
  {
    // Address bindings have no per-field limits; only Offset plus DataSize must not exceed
    // MemoryRange.Size.
    if (Parameter.ParameterBinding.GetAddressBinding()!.MemoryRange.Size < DataSize + Offset)
    {
      ThrowInvalidoperationException();
    }
  }

  private void ValidateDidInRange()
  {
    ValidateOffsetWithinMaxRange();
    ValidateDataSizeSmalerThanByteMax();
    // Example: with DidDataSize 10, Offset 4 and DataSize 6 end exactly at 10 and pass, while
    // DataSize 7 needs 11 bytes and throws.
    if (Parameter.ParameterBinding.GetDIDBinding()!.DidDataSize < DataSize + Offset)
    {
      ThrowInvalidoperationException();
    }
  }

  private void ValidateOffsetWithinMaxRange()
  {
    // For DID parameters, Offset and DataSize each stay within one byte's range, on top of the
    // end-of-data check.
    if (Offset > 254)
    {
      throw new ArgumentException($"Offset must be in range 0 - 254 for Did parameter. Added offset: {Offset}");
    }
  }

  private void ValidateDataSizeSmalerThanByteMax()
  {
    //Starts from 1 since an empty didDataSize value = 256
    if (DataSize is < 1 or > 255)
    {
      throw new ArgumentException(
        $"DataSize must be in range 1 - 255 for Did parameter. Added offset: {DataSize}");
    }
  }

  private UInt32 ValidateRangeForParameter()
  {
    if (Parameter.ParameterBinding.GetDIDBinding() is not null)
    {
      // Larger DID sizes are rejected here because the whole-parameter slice must also respect the
      // 255 limit on DataSize.
      if (Parameter.ParameterBinding.GetDIDBinding()!.DidDataSize > 255)
      {
        throw new ArgumentOutOfRangeException("DidDataSize", "Max size is 255");
      }

      return Parameter.ParameterBinding.GetDIDBinding()!.DidDataSize;
    }

    if (Parameter.ParameterBinding.GetAddressBinding() is not null)
    {
      return Parameter.ParameterBinding.GetAddressBinding()!.MemoryRange.Size;
    }

    throw new ArgumentException("Parameter must contain binding");
  }

  private void ThrowInvalidoperationException()
  {
    throw new ArgumentException(
      $"DataSize: {DataSize} and Offset: {Offset} is out of range for parameter {Parameter}");
  }

  public Tea2PlusParameter Parameter { get; }
  public UInt32 Offset { get; }
  public UInt32 DataSize { get; }
  public override string ToString()
  {
    return $"Parameter:{Parameter}, Offset:{Offset}, Size{DataSize}";
  }
}
