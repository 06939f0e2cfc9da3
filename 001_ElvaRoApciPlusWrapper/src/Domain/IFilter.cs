namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Base of every filter handed to a wrapper request.
    /// </summary>
    public interface IFilter
    {
    }
}
