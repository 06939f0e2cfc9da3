/*
 * Three key calculator kinds with implicit values 0, 1 and 2; Online is the default value.
 */
namespace ElvaRo.Core.Interfaces;

public enum KeyCalculatorType
{
  Online,
  Cached,
  Windows,
}
