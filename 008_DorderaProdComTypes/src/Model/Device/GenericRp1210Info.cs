#nullable enable
namespace Dordera.ProdCom.Types.Model.Device
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Converters;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding the information of an installed generic RP1210 adapter.
    /// </summary>
    public class GenericRp1210Info : ValueObjectBase<GenericRp1210Info, IGenericRp1210Info, IAdapterInfo>, IGenericRp1210Info
    {
        /// <summary>
        /// Fixed by the class, so this info always reports GenericRp1210.
        /// </summary>
        public AdapterType AdapterType => AdapterType.GenericRp1210;

        public bool IsDoipSupported { get; set; }

        /// <summary>
        /// The strings and lists below stay null until assigned, although declared non-nullable;
        /// null! only silences the compiler warning.
        /// </summary>
        public string Name { get; set; } = null!;

        public string Rp1210Name { get; set; } = null!;

        public string Address1 { get; set; } = null!;

        public string Address2 { get; set; } = null!;

        public string City { get; set; } = null!;

        public string State { get; set; } = null!;

        public string Country { get; set; } = null!;

        public string Postal { get; set; } = null!;

        public string Telephone { get; set; } = null!;

        public string Fax { get; set; } = null!;

        public string VendorUrl { get; set; } = null!;

        public string MessageString { get; set; } = null!;

        public string ErrorString { get; set; } = null!;

        public int TimestampWeight { get; set; }

        public bool AutoDetectCapable { get; set; }

        public string Version { get; set; } = null!;

        public string Rp1210 { get; set; } = null!;

        public int DebugLevel { get; set; }

        public string DebugFile { get; set; } = null!;

        public int DebugMode { get; set; }

        public int DebugFileSize { get; set; }

        public int NumberOfRtsCtsSessions { get; set; }

        /// <summary>
        /// Formats are held as plain ints, one entry per supported format.
        /// </summary>
        public IReadOnlyList<int> CanFormatsSupported { get; set; } = null!;

        public int J1939Addresses { get; set; }

        public bool CanAutoBaud { get; set; }

        public IReadOnlyList<int> J1708FormatsSupported { get; set; } = null!;

        public IReadOnlyList<int> Iso15765FormatsSupported { get; set; } = null!;

        /// <summary>
        /// Each item is read through GenericRp1210DeviceInfoConverter, because Json.NET cannot
        /// create an instance of the interface type on its own.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(GenericRp1210DeviceInfoConverter))]
        public IReadOnlyList<IGenericRp1210DeviceInfo> Devices { get; set; } = null!;

        /// <summary>
        /// Each item is read through GenericRp1210ProtocolInfoConverter, because Json.NET cannot
        /// create an instance of the interface type on its own.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(GenericRp1210ProtocolInfoConverter))]
        public IReadOnlyList<IGenericRp1210ProtocolInfo> Protocols { get; set; } = null!;

        public string DriverPath { get; set; } = null!;
    }
}
