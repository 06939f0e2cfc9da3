/*
 * Loads a native key-calculation library from a stored package and calls its exported function to
 * turn a seed into a key. Initialize must run first: it rejects 64-bit processes and asks the
 * package manager for packages stored for the chassis under the key-calculator POST query. It then
 * requires exactly one existing response file across all operations, loads that file as a library
 * and binds its export to a delegate. The CalculateKey overloads share that delegate, pass the
 * part number as unmanaged ANSI text, and copy back a 128-byte unmanaged output buffer. Dispose
 * and the finalizer unload the library, and after an explicit Dispose, Initialize and CalculateKey
 * throw ObjectDisposedException.
 */
using System;
using System.Runtime.InteropServices;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using System.Net.Http;
using System.Linq;
using System.IO;
using System.ComponentModel;

namespace ElvaRo.Core.ActorModel.Services.KeyCalculation
{
    /// <summary>
    /// <inheritdoc cref="IKeyCalculatorService"/>
    /// </summary>
    [KeyCalculator(KeyCalculatorType.Windows)]
    internal class WindowsCachedKeyCalculatorService : IKeyCalculatorService, IDisposable
    {
        /// <summary>
        /// Set only on the explicit Dispose path; the finalizer path leaves it false.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Fixed length the marshaller uses for the seed array handed to the native function.
        /// </summary>
        private const int SeedSize = 16;
        protected const string RelativePath = "elvaro/v3/key/getkeycalculator";
        private const string CalculateKeyName = "calculate_key";

        /// <summary>
        /// Winapi selects the platform default calling convention. The signature takes seed bytes,
        /// an access level, a pointer to the ANSI part number and a pointer to the output buffer.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Winapi)]
        private delegate short CalculateKeyDelegate(
            [MarshalAs(UnmanagedType.LPArray, SizeConst = SeedSize)] byte[] seed,
            byte accessLevel,
            IntPtr partNumber,
            IntPtr calculatedKey
        );

        readonly IWin32Api win32Api;
        readonly IPackageManagerService packageManagerService;

        public WindowsCachedKeyCalculatorService(IWin32Api win32Api, IPackageManagerService packageManagerService)
        {
            ArgumentNullException.ThrowIfNull(win32Api, nameof(win32Api));
            ArgumentNullException.ThrowIfNull(packageManagerService, nameof(packageManagerService));

            this.win32Api = win32Api;
            this.packageManagerService = packageManagerService;
        }

        /// <summary>
        /// Set by Initialize and read by CalculateKey; Dispose frees the library and resets pDll.
        /// </summary>
        IntPtr pDll, pCalculateKey;
        CalculateKeyDelegate? dCalculateKey;

        /// <inheritdoc/>
        public void Initialize(string name)
        {
            ObjectDisposedException.ThrowIf(isDisposed, this);

            ArgumentException.ThrowIfNullOrWhiteSpace(name, nameof(name));

            // Check if the process is 64-bit
            if (Environment.Is64BitProcess)
                throw new PlatformNotSupportedException("64bit process is NOT supported");

            // The name becomes the chassis identifier used for the package lookup and in every
            // error message.
            IChassisIdentifier chassisIdentifier = new ChassisIdentifier(name);

            // Define the query
            IPackageQuery packageQuery = new PackageQuery()
            {
                Uri = RelativePath,
                Method = HttpMethod.Post
            };

            // Get package with the requested operation
            var storedPackages = packageManagerService.GetStoredPackages(chassisIdentifier, packageQuery);
            if (storedPackages.IsNullOrEmpty()) throw new FileNotFoundException($"KeyCalculator NOT found for '{chassisIdentifier}' 👌.");

            // Pairs every operation of every stored package with its response file and keeps only
            // files that are set and exist on disk. For example, two packages with one existing
            // response each leave a count of 2.
            var responses = storedPackages
                .SelectMany(sp => sp.Operations, (sp, o) => new { sp, o })
                .Select(o => new { o, rfi = o.o.ResponseFileInfo })
                .Where(o => o.rfi != null && o.rfi.Exists)
                .Select(o => o.rfi!) // All null values are filtered out in previous where clause
                .ToList();

            // Zero or several remaining files both throw FileNotFoundException, so an ambiguous
            // match is never loaded.
            if (responses.IsNullOrEmpty()) throw new FileNotFoundException($"KeyCalculator NOT found for '{chassisIdentifier}' 🤦.");
            if (responses.Count > 1) throw new FileNotFoundException($"KeyCalculator NOT found for '{chassisIdentifier}' 🤐.");

            var responseFile = responses.First();

            // The library is loaded by full path. A zero handle is reported as a Win32Exception
            // carrying the last Win32 error code.
            pDll = win32Api.LoadLibrary(responseFile.FullName);
            if (pDll == IntPtr.Zero) throw new Win32Exception(Marshal.GetLastWin32Error());
            // The export's address is wrapped in a managed delegate so that both CalculateKey
            // overloads can call it directly.
            pCalculateKey = win32Api.GetProcAddress(pDll, CalculateKeyName);
            dCalculateKey = Marshal.GetDelegateForFunctionPointer<CalculateKeyDelegate>(pCalculateKey);
        }

        /// <inheritdoc/>
        public byte[] CalculateKey(byte[] seed, string mswPartnumber, byte accessLevel)
        {
            ObjectDisposedException.ThrowIf(isDisposed, this);

            // The whole 128-byte buffer is returned, however many bytes the native function writes
            // into it.
            var keyByte = new byte[128];
            // The part number is copied to unmanaged memory as null-terminated ANSI text. Both
            // allocations are freed in finally even if the native call throws.
            var pPartNumber = Marshal.StringToHGlobalAnsi(mswPartnumber);
            IntPtr pKeyByte = Marshal.AllocHGlobal(keyByte.Length);
            try
            {
                // The delegate is assigned only by a successful Initialize.
                dCalculateKey!(seed, accessLevel, pPartNumber, pKeyByte);
                Marshal.Copy(pKeyByte, keyByte, 0, keyByte.Length);
            }
            finally
            {
                Marshal.FreeHGlobal(pKeyByte);
                Marshal.FreeHGlobal(pPartNumber);
            }
            return keyByte;
        }

        /// <inheritdoc/>
        public byte[] CalculateKey(byte[] seed, string hwPartnumber)
        {
            ObjectDisposedException.ThrowIf(isDisposed, this);

            // Always passes 1 as the access level argument; otherwise the call matches the
            // overload above.
            byte writeHardwarePartBL = 1;
            var keyByte = new byte[128];
            var pPartNumber = Marshal.StringToHGlobalAnsi(hwPartnumber);
            IntPtr pKeyByte = Marshal.AllocHGlobal(keyByte.Length);
            try
            {
                dCalculateKey!(seed, writeHardwarePartBL, pPartNumber, pKeyByte);
                Marshal.Copy(pKeyByte, keyByte, 0, keyByte.Length);
            }
            finally
            {
                Marshal.FreeHGlobal(pKeyByte);
                Marshal.FreeHGlobal(pPartNumber);
            }
            return keyByte;
        }

        /// <inheritdoc/>
        public byte[] CalculateKey(byte[] seed, string pblPartnumber, IChassisIdentifier chassisId, INodeName nodeName, string programmingScriptId)
        {
            ObjectDisposedException.ThrowIf(isDisposed, this);
            throw new NotSupportedException();
        }


        /// <summary>
        /// Releases all resources that are being used by this instance. 
        /// </summary>
        public void Dispose()
        {
            // The library has already been freed here, so finalization is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all resources that are being used by this instance. 
        /// </summary>
        ~WindowsCachedKeyCalculatorService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases all resources that are being used by this instance. 
        /// </summary>
        /// <param name="isDisposing">
        /// <see langword="true"/> if explicitly invoked (e.g., through <see cref="Dispose()"/> method of this instance), 
        /// <see langword="false"/> otherwise
        /// </param>
        private void Dispose(bool isDisposing)
        {
            // The flag changes only on explicit disposal; the library handle is released on both
            // paths.
            if (isDisposing)
            {
                // Dispose managed resources here, e.g:
                isDisposed = true;
            }

            // Dispose unmanaged resources here, e.g:
            if (pDll != IntPtr.Zero)
            {
                win32Api.FreeLibrary(pDll);
                // Clearing the handle makes a repeated Dispose skip FreeLibrary.
                pDll = IntPtr.Zero;
            }
        }
    }
}
