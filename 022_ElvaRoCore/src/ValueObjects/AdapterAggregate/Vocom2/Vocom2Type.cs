/*
 * Vocom2 hardware types numbered from 1, so the default value 0 matches no member.
 */
namespace ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

public enum Vocom2Type : byte
{
  Tough = 0x01,
  Light = 0x02,
  Dongle = 0x03
}
