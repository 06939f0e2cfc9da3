namespace ElvaRo.Core.ValueObjects.NodeAggregate
{
    /// <summary>
    /// Represents an ISO 15765 node programming package.
    /// This package contains all information required to reprogram an ISO 15765 ECU.
    /// </summary>
    public interface IIso15765NodeProgrammingPackage : INodeProgrammingPackage<IIso15765CanNode>
    {
        /// <summary>
        /// XML document containing intermediate steps related to the software compatibility and patch sequence using
        /// <see cref="ProdCom.Core.ValueObjects.PackageAggregate.ContentType.Xml"/> content type.
        /// </summary>
        string SoftwarePackageXml { get; }
        /// <summary>
        /// Flag indicating whether the software should be erased before installing the new one.
        /// </summary>
        bool EraseSoftware { get; }
        /// <summary>
        /// Flag indicating whether the primary bootloader programming step should be skipped.
        /// </summary>
        bool IgnorePblProgrammingStep { get; }
        /// <summary>
        /// Specifies whether to force CAN-based programming. 
        /// When set to true, the device will use Gateway 24539: IInteractiveProgramming.WriteNode() with DirectToCanBusI.
        /// When set to false, the device will use Gateway 24539: IInteractiveProgramming.SetupCanConnection() followed by Gateway 24532: IIso15765CanProgramming.WriteNode().
        /// If null, the device determines the programming method based on the Fault Replacement Library.
        /// </summary>
        bool? ForceCanProgramming { get; }
    }
}
