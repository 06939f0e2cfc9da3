namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Filter of an on-vehicle test request.
    /// </summary>
    public interface ITestFilter : IFilter
    {
    }
}
