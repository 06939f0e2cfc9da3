namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Filter of a fault request.
    /// </summary>
    public interface IFaultFilter : IFilter
    {
    }
}
