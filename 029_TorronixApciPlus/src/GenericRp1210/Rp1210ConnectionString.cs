/*
 * Builds the RP1210 connect string for one protocol: the protocol name from GetRp1210Name followed
 * by the collected parameters. Parameters come from AddParameter, AddRange or the settings'
 * GetRp1210ConnectParameters, and they keep the order in which they were added.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

namespace Torronix.ApciPlus.GenericRp1210
{
  internal class Rp1210ConnectionString
  {
    public IProtocol Protocol { get; private set; }

    private readonly List<Rp1210ConnectParameter> parameters =
      new List<Rp1210ConnectParameter>();

    public Rp1210ConnectionString(IProtocol protocol)
    {
      Protocol = protocol;
    }

    public void AddParameter(string name, string value)
    {
      parameters.Add(new Rp1210ConnectParameter(name, value));
    }

    public override string ToString()
    {
      var sb = new StringBuilder();
      // For example, CAN with Baud=500000 and Channel=1 gives CAN:Baud=500000,Channel=1, while the
      // IPv4 UDP name already has a colon, so its first parameter follows a comma, as in
      // ISO13400_UDP:IPVersion=4,Baud=500000.
      string name = GetRp1210Name(Protocol);
      sb.Append(name);
      // The colon (or a comma, when the name already carries a parameter) is written only when
      // at least one parameter exists, so a string with no parameters is just the protocol name.
      if (parameters.Count != 0)
      {
        sb.AppendFormat("{0}{1}", name.Contains(":") ? "," : ":", parameters.First());
      }
      // Skip(1) leaves out the parameter already written above, so with zero or one parameters
      // this loop writes nothing.
      foreach (Rp1210ConnectParameter rp1210ConnectParameter in parameters.Skip(1))
      {
        sb.AppendFormat(",{0}", rp1210ConnectParameter);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Compares against fixed protocol instances by reference, in order, and ends with a type test
    /// for EthernetProtocol; any protocol that matches none of these becomes Unknown.
    /// </summary>
    internal static string GetRp1210Name(IProtocol protocol)
    {
      if (protocol == SaeJ1587.Protocol)
      {
        return "J1708";
      }
      else if (protocol == Iso11898DataLinkLayer.Protocol)
      {
        return "CAN";
      }
      else if (protocol == Iso11898FdDataLinkLayer.Protocol)
      {
        return "CANFD";
      }
      else if (protocol == Iso15765NetworkLayer.Protocol)
      {
        return "ISO15765";
      }
      else if (protocol == Io.Protocol)
      {
        return "IO";
      }
      else if (protocol == SaeJ1939.Protocol)
      {
        return "J1939";
      }
      else if (protocol == Iso13400UdpIPv4.Protocol)
      {
        return "ISO13400_UDP:IPVersion=4";
      }
      else if (protocol == Iso13400UdpIPv6.Protocol)
      {
        return "ISO13400_UDP:IPVersion=6";
      }
      else if (protocol == Iso13400NetworkLayer.Protocol)
      {
        return "ISO13400_TCP";
      }
      else if (protocol is EthernetProtocol)
      {
        return "ETH";
      }
      else
      {
        return "Unknown";
      }
    }

    public void AddParameters(Rp1210AdapterSettingsBase settings)
    {
      // The list depends on both the settings type and this string's Protocol, and it is appended
      // after any parameters already added.
      parameters.AddRange(settings.GetRp1210ConnectParameters(Protocol));
    }

    public void AddRange(IEnumerable<Rp1210ConnectParameter> collection)
    {
      parameters.AddRange(collection);
    }
  }
}
