namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Filter of a software component request.
    /// </summary>
    public interface IComponentFilter : IFilter
    {
    }
}
