using System;
using System.IO;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// This class represents an ECU software package and provides methods for working with it.
    /// </summary>
    public class SoftwarePackage
    {
        private static readonly Logging.BothLogs log = new Logging.BothLogs(new Logging.DoubleLog(typeof(SoftwarePackage)));

        private IApciService service;
        private bool isPatchPackage;

        /// <summary>
        /// Gets the package data.
        /// </summary>
        public byte[] Package { get; private set; }

        /// <summary>
        /// Creates a <see cref="SoftwarePackage"/> from a file.
        /// <param name="fileName">File to create the <see cref="SoftwarePackage"/> from.</param>
        /// <returns>A <see cref="SoftwarePackage"/>.</returns>
        /// </summary>
        public static SoftwarePackage Create(string fileName)
        {
            // The whole file is read into one array, so a file over int.MaxValue bytes fails in
            // Convert.ToInt32 before any data reaches the package.
            byte[] data;
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                data = new byte[stream.Length];
                stream.ReadExactly(data, 0, Convert.ToInt32(stream.Length));
            }

            // No check is made here; an empty or malformed file only shows up when CheckPackage or
            // ClearPackage hands the bytes to the service.
            return new SoftwarePackage(data);
        }

        /// <summary>
        /// Creates a <see cref="SoftwarePackage"/> from a byte array.
        /// <param name="data">Byte array to create the <see cref="SoftwarePackage"/> from.</param>
        /// <returns>A <see cref="SoftwarePackage"/>.</returns>
        /// </summary>
        public static SoftwarePackage Create(byte[] data)
        {
            return new SoftwarePackage(data);
        }

        /// <summary>
        /// Creates a patch package. This is a special Calibration Package which only contains
        /// the calibration parameters, not the software. The calibrations to be changed in the 
        /// patch package needs to be patched into it afterwards. The patch package can then could be 
        /// flashed into an ECU, on top of the regular flashed software package.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="mswPartNumber">Software partnumber of the ECU for which the patch package is to be used</param>
        /// <param name="dst1Partnumber">Calibration partnumber of the ECU for which the patch package is to be used</param>
        public void CreatePatchPackage(IConnection connection, out string mswPartNumber, out string dst1Partnumber)
        {
            // The service is kept in a field because PatchNumericParameter and
            // PatchStringParameter reuse it; they need no connection of their own.
            service = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);

            try
            {
                var mswPartNumberBuilder = new System.Text.StringBuilder();
                var dst1PartNumberBuilder = new System.Text.StringBuilder();

                // The service fills both builders with the part numbers it finds in the package;
                // the outputs are assigned only if this call succeeds, since a failure rethrows.
                service.CreatePatchBlock(Package, Package.Length, mswPartNumberBuilder, dst1PartNumberBuilder);
                mswPartNumber = mswPartNumberBuilder.ToString();
                dst1Partnumber = dst1PartNumberBuilder.ToString();
            }
            catch (Exception ex)
            {
                throw log.Error(ex);
            }

            // Set only after CreatePatchBlock returns, so a failed creation leaves the package
            // usable for ClearPackage.
            isPatchPackage = true;

            log.API("Created patch package for Msw: {0}, Dst: {1}", mswPartNumber, dst1Partnumber);
        }

        /// <summary>
        /// Clears a patch package from memory.
        /// </summary>
        /// <param name="connection"></param>
        public static void ClearPatchPackage(Connection connection)
        {
            // Static and independent of any instance, so it clears whatever patch block the
            // service holds for this connection, and it leaves isPatchPackage on existing packages
            // unchanged.
            IApciService service = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);

            try
            {
                service.ClearPatchBlock();
            }
            catch (Exception ex)
            {
                throw log.Error(ex);
            }
        }

        /// <summary>
        /// Checks a software package for integrity.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public PackageInfo CheckPackage(IConnection connection)
        {
            // This also stores the service, so after CheckPackage the patch methods no longer
            // throw NoPatchPackageException even when no patch package was created.
            service = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);

            var info = new PackageInfo();

            try
            {
                // The info created above is replaced by the service result; it is returned only
                // when no exception occurs.
                info = service.CheckBlockEx(Package);
            }
            catch (Exception ex)
            {
                throw log.Error(ex);
            }

            return info;
        }

        /// <summary>
        /// Prepares a package before it is flashed to the ECU.
        /// </summary>
        /// <param name="connection"></param>
        public void ClearPackage(IConnection connection)
        {
            service = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);

            try
            {
                // A patch package must not be cleared; the guard keeps ClearBlock from running on
                // it.
                if (!this.isPatchPackage)
                {
                    // Package is replaced by the block the service returns, so earlier references
                    // to the old array still hold the old bytes.
                    Package = service.ClearBlock(Package);
                }
                else
                {
                    // Thrown inside the try, so it passes through log.Error and the catch rethrows
                    // what that returns.
                    throw new IncorrectPackageException("This is a patch block but it should not.");
                }
            }
            catch (Exception ex)
            {
                throw log.Error(ex);
            }
        }

        /// <summary>
        /// Patches a numeric parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public void PatchNumericParameter(Tea2Parameter parameter, double[] value)
        {
            // The only precondition is that some earlier call stored a service; whether this
            // package is a patch package is not checked.
            if (service != null)
            {
                try
                {
                    service.PatchNumericParameter(parameter.ParameterBinding.ParameterStruct, value);
                }
                catch (Exception ex)
                {
                    throw log.Error(ex);
                }
            }
            else
            {
                throw log.Error(new NoPatchPackageException("No patch block added to software package"));
            }
        }

        /// <summary>
        /// Patches a string parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public void PatchStringParameter(Tea2Parameter parameter, string value)
        {
            if (service != null)
            {
                try
                {
                    // The value goes through a StringBuilder because the service takes one; a null
                    // value gives an empty builder.
                    System.Text.StringBuilder valueBuilder = new System.Text.StringBuilder(value);
                    service.PatchStringParameter(parameter.ParameterBinding.ParameterStruct, valueBuilder);
                }
                catch (Exception ex)
                {
                    throw log.Error(ex);
                }
            }
            else
            {
                throw log.Error(new NoPatchPackageException("No patch block added to software package"));
            }
        }

        public bool IsPatchPackage { get { return this.isPatchPackage; } }

        #region Private

        private SoftwarePackage(byte[] data)
        {
            Package = data;
            this.isPatchPackage = false;
        }

        #endregion
    }

    public class IncorrectPackageException : Exception
    {
        public IncorrectPackageException(string message) : base(message)
        {
        }
    }

    public class NoPatchPackageException : Exception
    {
        public NoPatchPackageException(string message) : base(message)
        {
        }
    }
}
