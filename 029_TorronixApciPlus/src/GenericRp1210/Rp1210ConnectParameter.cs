/*
 * Holds one RP1210 connect-string parameter as a name/value pair that only the constructor sets,
 * and renders it as name=value, for example Baud=500000.
 */
namespace Torronix.ApciPlus.GenericRp1210
{
  internal class Rp1210ConnectParameter
  {
    public string Name
    {
      get;
      private set;
    }

    public string Value
    {
      get;
      private set;
    }

    public Rp1210ConnectParameter(string name, string value)
    {
      Name = name;
      Value = value;
    }

    public override string ToString()
    {
      return Name + "=" + Value;
    }
  }
}
