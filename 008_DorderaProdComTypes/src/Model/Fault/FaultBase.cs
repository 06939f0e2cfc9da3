/*
 * Holds a fault reported by a node: its node and fault identifiers, status, status byte and
 * extended data, with custom JSON converters on the identifier, status byte and extended data
 * properties. The generic identifiers are also exposed through the non-generic IFault, and the
 * communication protocol is fixed when the object is built.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Newtonsoft.Json;
using System;
namespace Dordera.ProdCom.Types.Model.Fault;

public abstract class FaultBase<TNodeIdentifier, TFaultIdentifier> : ValueObjectBase<FaultBase<TNodeIdentifier, TFaultIdentifier>, IFault<TNodeIdentifier, TFaultIdentifier>, IFault>, IFault<TNodeIdentifier, TFaultIdentifier>, IFault, IEquatable<IFault>, IEquatable<IFault<TNodeIdentifier, TFaultIdentifier>> where TNodeIdentifier : INodeIdentifier where TFaultIdentifier : IFaultIdentifier {
	[JsonConverter(typeof(NodeIdentifierConverter))]
	public TNodeIdentifier NodeIdentifier {
		get;
		set;
	}

	[JsonConverter(typeof(FaultIdentifierConverter))]
	public TFaultIdentifier Identifier {
		get;
		set;
	}

	public TorronixFaultStatus TorronixFaultStatus {
		get;
		set;
	}

	[JsonConverter(typeof(FaultStatusByteConverter))]
	public IFaultStatusByte StatusByte {
		get;
		set;
	}

	[JsonConverter(typeof(FaultExtendedDataConverter))]
	public IFaultExtendedData ExtendedData {
		get;
		set;
	}

	/// <summary>
	/// The non-generic interface returns the same typed values, only viewed as their interface
	/// types.
	/// </summary>
	INodeIdentifier IFault.NodeIdentifier => NodeIdentifier;

	IFaultIdentifier IFault.Identifier => Identifier;

	/// <summary>
	/// CommunicationProtocol has only a getter; each protocol's fault class sets it through the
	/// protected constructor.
	/// </summary>
	public CommunicationProtocol CommunicationProtocol {
		get;
	}

	/// <summary>
	/// CommunicationProtocol keeps its default value here.
	/// </summary>
	protected FaultBase() {
	}

	/// <summary>
	/// The only place the protocol is set, so it cannot change after construction.
	/// </summary>
	protected FaultBase(CommunicationProtocol communicationProtocol) {
		CommunicationProtocol = communicationProtocol;
	}
}
