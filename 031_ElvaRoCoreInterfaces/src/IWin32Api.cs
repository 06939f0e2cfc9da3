namespace ElvaRo.Core.Interfaces
{
    /// <summary>Win32 API for loading and unloading dll's.</summary>
    public interface IWin32Api
    {
        /// <summary>Load a dll.</summary>
        /// <param name="lpFileName">The file path of the dll.</param>
        /// <returns>A handle to the module.</returns>
        nint LoadLibrary(string lpFileName);

        /// <summary>Returns the address of the specified method, by module handle.</summary>
        /// <param name="hModule">Pointer to a module returned by <see cref="LoadLibrary"/>.</param>
        /// <param name="procName">The name of the method.</param>
        /// <returns>Gets the address of the specified method.</returns>
        nint GetProcAddress(nint hModule, string procName);

        /// <summary>Frees a dll from memory.</summary>
        /// <param name="hModule">Pointer to a module returned by <see cref="LoadLibrary"/>.</param>
        /// <returns>True if successful.</returns>
        bool FreeLibrary(nint hModule);
    }
}
