using System;
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.GenericRp1210
{
    /// <summary>
    /// Helper functions to replace stuff removed from .Net Core vs .Net Framework
    /// </summary>
    internal static class NativeLibraryFunctions
    {
        /// <summary>
        /// Returns null instead of throwing when procName is not exported, so callers must check
        /// for null before invoking.
        /// </summary>
        internal static T GetDelegate<T>(nint dllHandle, string procName) where T : Delegate
        {
            if (!NativeLibrary.TryGetExport(dllHandle, procName, out var functionPointer))
            {
                return null;
            }
            else
            {
                return Marshal.GetDelegateForFunctionPointer<T>(functionPointer);
            }
        }
    }
}
