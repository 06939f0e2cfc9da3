/*
 * SOVD adapter described by an IP address string and an access URL string.
 */
namespace ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd;

public interface ISovdAdapter : IAdapter, IEquatable<ISovdAdapter>
{
  string IpAddress { get; }
  string AccessUrl { get; }
}
