/*
 * Bit flags for DoIP entity requests: EntityStatus is 1 and PowerMode is 2, and together they give
 * 3; the request properties expose one combined value.
 */
using System;

namespace ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

[Flags]
public enum EntityRequestProperty : int
{
  None = 0,
  EntityStatus = 1 << 0,
  PowerMode = 1 << 1,
}

public interface IDoipEntityRequestProperties
{
  EntityRequestProperty Flags { get; }
}
