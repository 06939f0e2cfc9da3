/*
 * Puts every call into the native locate library behind a single check, made in the constructor,
 * that the library file exists. If the file exists, the wrapper's methods are set up once and each
 * call is forwarded to them. If it does not, each call reports no devices instead of failing.
 */
using System;
using AdapterLocate.Windows.Constants;
using AdapterLocate.Windows.Interfaces;
using AdapterLocate.Windows.Win32;

namespace AdapterLocate.Windows.Services;

public class VocomLocateProxy : IVocomLocateProxy
{
    private readonly bool fileExists;

    public VocomLocateProxy(IFileService fileService)
    {
        ArgumentNullException.ThrowIfNull(fileService, nameof(fileService));

        // Checked only once, so a file added or removed later is not noticed by this instance.
        fileExists = fileService.FileExists(FileLocation.VocomLocateDllFilePath);

        if (fileExists)
        {
            VocomLocateWrapper.InitializeExternalDllMethods();
        }
    }

    public bool GetDeviceList(out uint pdwNumEntries, out nint ppTable)
    {
        if (fileExists)
        {
            return VocomLocateWrapper.GetDeviceList(out pdwNumEntries, out ppTable);
        }

        pdwNumEntries = 0;
        ppTable = default;

        return false;
    }

    public int GetDeviceListEx(out uint pdwNumEntries, byte[] multicastData, ref uint pulSize)
    {
        if (fileExists)
        {
            return VocomLocateWrapper.GetDeviceListEx(out pdwNumEntries, multicastData, ref pulSize);
        }

        pdwNumEntries = 0;
        pulSize = 0;

        // Returning 0, the success code, together with zero entries makes VocomLocateObservable
        // return an empty list instead of throwing.
        return 0;
    }

    public T ByteArrayToStructure<T>(byte[] multicastData) where T : struct
    {
        if (!fileExists)
        {
            // The readers never reach this case when the library is absent, because they return
            // early on zero entries.
            return default;
        }

        return VocomLocateWrapper.ByteArrayToStructure<T>(multicastData);
    }

    public bool GetDeviceList2(out uint pdwNumEntries, out nint ppTable)
    {
        if (fileExists)
        {
            return VocomLocateWrapper.GetDeviceList2(out pdwNumEntries, out ppTable);
        }

        pdwNumEntries = 0;
        ppTable = default;

        return false;
    }

    public int GetDeviceList2Ex(out uint pdwNumEntries, byte[] multicastData, ref uint pulSize)
    {
        if (fileExists)
        {
            return VocomLocateWrapper.GetDeviceList2Ex(out pdwNumEntries, multicastData, ref pulSize);
        }

        pdwNumEntries = 0;
        pulSize = 0;

        return 0;
    }
}
