/*
 * Bundles the network-layer and application-layer settings for ISO 15765 running over ISO 11898
 * CAN. The parameterless constructor shares the two static Default objects, while the copy
 * constructor clones both layers so the copy can be changed on its own. ApplySettings has an empty
 * body here, and the reported adapter protocol is the CAN data link layer.
 */
using System;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using IApplicationLayerable = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.IApplicationLayerable;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

public class Iso15765OnIsoCanSettings : IIso15765Settings, ApplicationLayer.IApplicationLayerable
{
  private readonly BothLogs log = new(new DoubleLog("Iso15765OnIsoCanSettings"));

  public static Iso15765OnIsoCanSettings Default { get; } = new Iso15765OnIsoCanSettings();

  public Iso15765OnIsoCanSettings()
  {
    // Both are shared static instances, so changing them through this object also changes every
    // settings object built this way.
    this.NetworkLayerSettings = Iso15765NetworkLayerSettings.Default;
    this.ApplicationLayerSettings = Iso15765ApplicationLayerSettings.Default;
  }

  public Iso15765OnIsoCanSettings(Iso15765NetworkLayerSettings networkLayerSettings,
    Iso15765ApplicationLayerSettings applicationLayerSettings)
  {
    // Null arguments are rejected through the checking helper before either property is set.
    Check.NotNull.Require(this.log, networkLayerSettings, "networkLayerSettings");
    Check.NotNull.Require(this.log, applicationLayerSettings, "applicationLayerSettings");

    this.NetworkLayerSettings = networkLayerSettings;
    this.ApplicationLayerSettings = applicationLayerSettings;
  }

  public Iso15765OnIsoCanSettings(Iso15765OnIsoCanSettings other)
  {
    Check.NotNull.Require(this.log, other, "other");

    // Clones each layer instead of copying references, so later changes to the copy do not reach
    // the source.
    this.NetworkLayerSettings = other.NetworkLayerSettings.Clone();
    this.ApplicationLayerSettings = (Iso15765ApplicationLayerSettings)other.ApplicationLayerSettings.Clone();
  }

  public IIso15765Settings Clone()
  {
    return new Iso15765OnIsoCanSettings(this);
  }

  public string Name
  {
    get { return "ISO 15765 (settings)"; }
  }

  public void ApplySettings(IConnection connection)
  {
  }

  public IProtocol AdapterProtocol { get { return Iso11898DataLinkLayer.Protocol; } }

  object ICloneable.Clone()
  {
    return this.Clone();
  }

  public Iso15765NetworkLayerSettings NetworkLayerSettings { get; }

  /// <summary>
  /// Explicit interface view that returns the same application-layer object as the public property.
  /// </summary>
  IApplicationTimeable IApplicationLayerable.ApplicationLayerSettings
  {
    get
    {
      return this.ApplicationLayerSettings;
    }
  }
  public Iso15765ApplicationLayerSettings ApplicationLayerSettings { get; }

  public override string ToString()
  {
    if (this.NetworkLayerSettings == null)
    {
      return "";
    }
    return this.NetworkLayerSettings.ToString();
  }
}
