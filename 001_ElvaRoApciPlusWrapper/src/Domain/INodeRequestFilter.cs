namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Filter of a node request.
    /// </summary>
    public interface INodeRequestFilter : IFilter
    {
    }
}
