/*
 * Internal Try-style check: returns true with the parsed VIN in vin, otherwise false.
 */
namespace ElvaRo.Core.Interfaces;

internal interface IVinValidator
{
  bool TryParse(string value, out string vin);
}
