/*
 * Operation codes for filter expressions, numbered 0 to 5, with False as the default.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum FilterOperation  { False = 0, True, And, Or, Filter, Not };
}
