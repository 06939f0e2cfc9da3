/*
 * Describes the ISO 15765-2 network layer as a protocol through one shared instance; the private
 * constructor blocks any other instance.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

public class Iso15765NetworkLayer : IProtocol
{
  public static Iso15765NetworkLayer Protocol { get; } = new Iso15765NetworkLayer();

  private Iso15765NetworkLayer()
  {
  }

  public string Name
  {
    get { return "ISO 15765-2"; }
  }

  public string Description
  {
    get { return "ISO 15765-2 network layer protocol"; }
  }

  public override string ToString()
  {
    return this.Name;
  }
}
