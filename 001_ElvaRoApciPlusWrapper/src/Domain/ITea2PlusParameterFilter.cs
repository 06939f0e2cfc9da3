namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Filter of a Tea2Plus parameter request.
    /// </summary>
    public interface ITea2PlusParameterFilter : IParameterFilter
    {
    }
}
