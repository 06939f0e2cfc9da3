#nullable enable
namespace Dordera.ProdCom.Types.Model.Device
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding a Vocom2 adapter to connect through.
    /// </summary>
    public class Vocom2Adapter : ValueObjectBase<Vocom2Adapter, IVocom2Adapter, IAdapter>, IVocom2Adapter
    {
        /// <summary>
        /// Fixed by the class, so this adapter always reports Vocom2.
        /// </summary>
        public AdapterType AdapterType => AdapterType.Vocom2;

        /// <summary>
        /// Not nullable here, unlike Vocom2Info.AuthenticationMethod.
        /// </summary>
        public AuthenticationMethod AuthenticationMethod { get; set; }

        public string IpAddress { get; set; } = null!;

        public Vocom2Type Type { get; set; }

        public string SerialNumber { get; set; } = null!;
    }
}
