/*
 * A node request filter on an optional Mid byte.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IMidFilter : INodeRequestFilter
    {
        byte? Mid { get; }
    }
}
