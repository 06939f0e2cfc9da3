/*
 * Works out a device's interfaces and Wi-Fi security traits from its serial number, variant and
 * hardware product string, setting every property once in the constructor. When the product string
 * parses as valid, it decides the generation and RED obligation. Otherwise a valid serial number
 * decides them, and with neither the device falls back to VocomII with no RED rules. The interface
 * flags then follow from the resolved variant and generation.
 */
using System;
using VocomInterface.Data;

namespace VocomInterface.Settings
{
    public readonly struct VocomCapabilities
    {
        private readonly ProductVersionRevision product;

        public bool IsValid => IsValidSN && IsValidProduct;
        public bool IsValidSN { get; }
        public bool IsValidProduct => product.IsValid;
        public string SerialNumber { get; }
        public string ProductHardwareVersion => product.ProductVersion;
        public string ProductHardwareIRNumber => product.ProductIRNumber;
        public char ProductHardwareRevision => product.ProductRevision;
        public Variant Variant { get; }
        public VocomGeneration Generation { get; }
        public bool HasUsbInterface { get; }
        public bool HasWlanInterface { get; }
        public bool HasDoIPInterface { get; }
        public bool HasIndividualPsk { get; }
        /// <summary>
        /// Null when the serial number is invalid or the device has an individual PSK; only
        /// otherwise is the SSID built from the serial number.
        /// </summary>
        public string DefaultVocomIIApSsid => (!IsValidSN || HasIndividualPsk) ? null : Vocom2Helper.GetDefaultVocomApSsid(SerialNumber);
        public bool TpmPresent { get; }
        public bool MustObeyRED { get; }
        public bool IsSupportingOnlyWpa2 { get; }

        /// <summary>
        /// Passes the serial number on as its decimal string, so both constructors share one path.
        /// </summary>
        public VocomCapabilities(int serialNumber, Variant variant, string hardwareVersionProduct, bool tpmPresent)
            : this(serialNumber.ToString(), variant, hardwareVersionProduct, tpmPresent)
        {
        }

        public VocomCapabilities(string serialNumber, Variant variant, string hardwareVersionProduct, bool tpmPresent)
        {
            SerialNumber = serialNumber;
            product = new ProductVersionRevision(hardwareVersionProduct);
            TpmPresent = tpmPresent;

            IsValidSN = Vocom2Helper.IsVocomSN(serialNumber);
            // Only an undefined variant with a valid serial number is replaced by the
            // serial-derived variant; an undefined variant with an invalid serial number is kept
            // as given.
            Variant = !Enum.IsDefined(typeof(Variant), variant) && IsValidSN ? Vocom2Helper.GetVariantBySN(serialNumber) : variant;
            if (product.IsValid)
            {
                Generation = Vocom2Helper.GetGenerationByIR(product.ProductIRNumber, product.ProductRevision);
                MustObeyRED = Vocom2Helper.IsEuShippedVocom2PlusByIR(product.ProductIRNumber, product.ProductRevision);
            }
            else if (IsValidSN)
            {
                Generation = Vocom2Helper.GetGenerationBySN(SerialNumber);
                MustObeyRED = Vocom2Helper.IsEuShippedVocom2PlusBySN(SerialNumber);
            }
            else
            {
                Generation = VocomGeneration.VocomII;
                MustObeyRED = false;
            }

            HasWlanInterface = Vocom2Helper.HasWlanInterface(Variant);
            HasUsbInterface = Vocom2Helper.HasUsbInterface(Variant);
            HasDoIPInterface = Vocom2Helper.HasDoIPInterface(Variant, Generation, hardwareVersionProduct);
            // An individual PSK is tied to RED, and WPA2-only needs both RED and a WLAN interface.
            HasIndividualPsk = MustObeyRED;
            IsSupportingOnlyWpa2 = HasWlanInterface && MustObeyRED;
        }
    }
}
