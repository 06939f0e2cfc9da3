/*
 * Pairs a subscription identifier with the event source URL for that subscription.
 */
namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class CyclicSubscriptionResult
{
    public string SubscriptionId { get; set; } = default!;

    public string EventSourceUrl { get; set; } = default!;
}
