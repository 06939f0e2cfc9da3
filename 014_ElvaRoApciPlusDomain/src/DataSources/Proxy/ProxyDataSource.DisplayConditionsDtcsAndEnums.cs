/*
 * Forwards queries about diagnostic object groups, DID info, display conditions, DTCs, enums and
 * FMIs through ExecuteDataSourceExpression. Each method wraps a call to the member of the same
 * name, with its own arguments unchanged, in a lambda, and returns whatever
 * ExecuteDataSourceExpression yields. The choice of target object and any handling around the call
 * are therefore decided there, not here. No method keeps state of its own or needs calls in a set
 * order.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Dtc = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Dtc;
using Node = Torronix.ApciPlus.Architecture.Entities.INode;

// We want to preserve the naming in the implemented interfaces
// ReSharper disable InconsistentNaming

namespace ElvaRo.ApciPlus.Domain.DataSources.Proxy
{
	internal partial class ProxyDataSource : DataSourceBase, IElvaRoDataSource, IApciDataSource, IDataSource, System.IDisposable,
		Torronix.ApciPlus.Tea2.DataSource.IParameterDataSource, IPartnumberCaptionDataSource, IMidCaptionDataSource, IPidDataSource,
		IPpidDataSource, ISidDataSource, IPsidDataSource, IFmiCaptionDataSource, ILanguageData, IUnitConversionDataSource,
		ITestDataSource, ISignalSource, ISignalSourceProvider, IApciPlusDataSource, IParameterMetadataSource, IParameterBindingSource,
		Torronix.ApciPlus.Architecture.ValueRecord.IParameterDataSource, IParameterPresentationSource, IDtcDataSource,
		IFailureComponentDataSource, Torronix.ApciPlus.Tea2Plus.ISecuritySource, INodeNameCaptionSource, IParameterDidInfoSource,
		IMinMaxParameterSource, IOnVehicleTestDataSource, IComponentCaptionDataSource, IUnitDataSource, ITextDataSource,
		IDiagnosticObjectGroupDataSource, IHardwareInformationSource, ISoftwareInformationSource, IDtcImplementationInfoSource,
		IParameterCodesSource, IDiagnosticObjectGlobalDataSource, IHwSecuritySource, IElvaRoInternalDataSource

	{
		public DiagnosticObjectGroupCollection GetDiagnosticObjectGroupsByType(string type)
		{
			// The type string is passed on as is, so a null or unknown value reaches the inner
			// call untouched; this method neither filters nor caches the result.
			return ExecuteDataSourceExpression(s => s.GetDiagnosticObjectGroupsByType(type));
		}

		public ReadOnlyCollection<string> GetDiagnosticObjectGroupTypes()
		{
			return ExecuteDataSourceExpression(s => s.GetDiagnosticObjectGroupTypes());

		}


		public IList<IParameterDidInfo> GetDidInfo(IParameterFilter filter, IVehicle vehicle)
		{
			return ExecuteDataSourceExpression(s => s.GetDidInfo(filter, vehicle));
		}

		public string GetDisplayCondition(byte mid, string msw, string parameterCode)
		{
			return ExecuteDataSourceExpression(s => s.GetDisplayCondition(mid, msw, parameterCode));
		}

		/// <summary>
		/// Single-mid overload: C# picks the matching inner overload at compile time from the byte,
		/// string and List&lt;string&gt; argument types.
		/// </summary>
		public Dictionary<string, string> GetDisplayConditions(byte mid, string msw, List<string> parameterCodes)
		{
			return ExecuteDataSourceExpression(s => s.GetDisplayConditions(mid, msw, parameterCodes));
		}

		/// <summary>
		/// The lambda captures the two list references, so any change made to midMswTuples or
		/// parameterCodes before the lambda runs is visible to the inner call.
		/// </summary>
		public Dictionary<string, string> GetDisplayConditions(List<MidMswDst1Tuple> midMswTuples, List<string> parameterCodes)
		{
			return ExecuteDataSourceExpression(s => s.GetDisplayConditions(midMswTuples, parameterCodes));
		}

		/// <summary>
		/// Dtc here is the Iso14229 ApplicationLayer Dtc through the using alias, so the array type
		/// matches the inner member's parameter.
		/// </summary>
		public IDictionary<byte, string> GetDtcFailureTypeCaptions(Dtc[] dtc)
		{
			return ExecuteDataSourceExpression(s => s.GetDtcFailureTypeCaptions(dtc));
		}

		public IDtcImplementationInfo GetDtcImplementationInfo(string msw, string failureComponentDoid, byte ftb)
		{
			return ExecuteDataSourceExpression(s => s.GetDtcImplementationInfo(msw, failureComponentDoid, ftb));
		}

		/// <summary>
		/// Node is the alias for Architecture.Entities.INode, so this overload forwards to the
		/// inner overload that takes a node and a fault rather than the msw/doid/ftb one.
		/// </summary>
		public IDtcImplementationInfo GetDtcImplementationInfo(Node node, IFault fault)
		{
			return ExecuteDataSourceExpression(s => s.GetDtcImplementationInfo(node, fault));
		}

		public IDictionary<DtcStatusByte, string> GetDtcStatusCaptions()
		{
			return ExecuteDataSourceExpression(s => s.GetDtcStatusCaptions());
		}

		/// <summary>
		/// The params array is forwarded as one array, not re-expanded: GetEnumCaptions(3, 7)
		/// reaches the inner call as new int[] { 3, 7 }, and a call with no arguments passes an
		/// empty array.
		/// </summary>
		public Dictionary<int, string> GetEnumCaptions(params int[] enums)
		{
			return ExecuteDataSourceExpression(s => s.GetEnumCaptions(enums));
		}

		public string GetEnumValueCaption(byte enumValueCode, int enumCode)
		{
			return ExecuteDataSourceExpression(s => s.GetEnumValueCaption(enumValueCode, enumCode));
		}

		public Dictionary<int, string> GetEnumValueCaptions(List<byte> enumValueCodess, int enumCode)
		{
			// The byte codes go on by reference with enumCode; the returned dictionary is keyed by
			// int, as the declared return type requires.
			return ExecuteDataSourceExpression(s => s.GetEnumValueCaptions(enumValueCodess, enumCode));
		}

		public Dictionary<byte, double> GetEnumValues(int enumCode)
		{
			return ExecuteDataSourceExpression(s => s.GetEnumValues(enumCode));
		}

		public Dictionary<byte, Dtc> GetFailureComponentDictionary(DoidFilter doidFilter, List<Tea2PlusNode> nodes)
		{
			// Both doidFilter and the nodes list are handed on unchanged; building the byte-to-Dtc
			// mapping happens entirely in the inner call.
			return ExecuteDataSourceExpression(s => s.GetFailureComponentDictionary(doidFilter, nodes));
		}

		public FmiCaptionResults GetFmiCaptions(params byte[] fmis)
		{
			// As with GetEnumCaptions, GetFmiCaptions(2, 5) forwards new byte[] { 2, 5 }, and no
			// arguments forwards an empty array.
			return ExecuteDataSourceExpression(s => s.GetFmiCaptions(fmis));
		}
	}
}
