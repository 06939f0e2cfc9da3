namespace ElvaRo.Core.Domain;

/// <summary>
/// Marks the exception that stands for a SOVD error code; not inherited, like ErrorCodeAttribute.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class SovdErrorCodeAttribute : Attribute
{
    public SovdErrorCodeAttribute(SovdErrorCode code)
    {
        Code = code;
    }

    public SovdErrorCode Code { get; }
}
