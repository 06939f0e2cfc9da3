/*
 * Adapter settings extending the RP1210B set, with a WLAN variant adding connection mode, SSID and
 * IP addressing.
 */
using System.Net;

namespace ElvaRo.ApciPlusWrapper.Domain;

public interface IUwaSettings : IRp1210BAdapterSettings
{
    byte Iso15765RecErrorConcept { get; }
}

/// <summary>
/// Wlan adapter setup.
/// </summary>
public interface IUwaWlanAdapterSettings : IUwaSettings
{
    CommunicationMode ComMode { get; }
    string Ssid { get; }
    IPAddress AdapterIP { get; }
    IPAddress HostIP { get; }
    IPAddress HostMask { get; }
    byte HostAdhocRadioChannel { get; }
    string NicName { get; }
    /// <summary>
    /// None is 0, so an unset mode defaults to None.
    /// </summary>
    enum CommunicationMode { None, Adhoc, Infrastructure }
}
