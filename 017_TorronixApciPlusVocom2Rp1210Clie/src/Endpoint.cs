namespace Torronix.ApciPlus.Vocom2Rp1210Client;

/// <summary>
/// IP endpoint
/// </summary>
public class Endpoint
{
    /// <summary>
    /// Gets or sets the IP address.
    /// </summary>
    /// <value>The ip.</value>
    public string Ip { get; set; }

    /// <summary>
    /// Gets or sets the port.
    /// </summary>
    /// <value>The port.</value>
    public int Port { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Endpoint"/> class.
    /// </summary>
    public Endpoint()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Endpoint"/> class with Ip and Port.
    /// </summary>
    public Endpoint(string ip, int port)
    {
        Ip = ip;
        Port = port;
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        return $"[Ip={Ip}, Port={Port}]";
    }

    /// <summary>
    /// Determines whether the specified object instances are considered equal.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    /// <remarks>
    /// The value of the Endpoint object specified by <paramref name="obj" /> is equal to the current Endpoint object if
    /// it is equal to the current Endpoint object.
    /// </remarks>
    public override bool Equals(object? obj)
    {
        if (obj is Endpoint that)
        {
            return Ip.Equals(that.Ip) && Port == that.Port;
        }

        return false;
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>
    /// A 32-bit signed integer that is the hash code for this instance.
    /// </returns>
    public override int GetHashCode()
    {
        // Consistent with Equals, since equal Ip and Port give equal sums; throws if Ip is null.
        return Ip.GetHashCode() + Port;
    }
}
