namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Filter of a Tea2 parameter request.
    /// </summary>
    public interface ITea2ParameterFilter : IParameterFilter
    {
    }
}
