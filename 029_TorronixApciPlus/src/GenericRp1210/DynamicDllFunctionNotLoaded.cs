using System;

namespace Torronix.ApciPlus.GenericRp1210
{
    /// <summary>
    /// An RP1210 function was called that the loaded driver library does not export.
    /// </summary>
    public class DynamicDllFunctionNotLoaded : Exception
    {
        public DynamicDllFunctionNotLoaded(string functionName, string dllPath)
            : base($"Function {functionName} is not loaded from {dllPath}.")
        {
            FunctionName = functionName;
            DllPath = dllPath;
        }

        public string FunctionName { get; }

        public string DllPath { get; }
    }
}
