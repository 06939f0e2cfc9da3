/*
 * Names the kind of parameter request an operation was, with values 0 through 2.
 */
namespace Torronix.ApciPlus.Error
{
    public enum ParameterOperation
    {
        ParameterDefinitionRequest,
        ParameterBindingRequest,
        GetDidInfo
    }
}
