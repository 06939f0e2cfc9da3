/*
 * Translates wrapper-side connection settings, requests and value records into the communication
 * library's command and entity objects, as AutoMapper converters in this partial profile. Each
 * converter takes a source, a destination and a ResolutionContext, and builds a new target object
 * rather than filling dest. Nested members are sent back through ctx.Mapper, so one conversion can
 * pull in other maps: connection settings reach the adapter-settings dispatch, and monitoring
 * requests convert each parameter by its runtime type. Most converters return dest untouched for a
 * null source. Unknown subtypes raise NotSupportedException or ArgumentOutOfRangeException.
 */
using Akka.Util.Internal;
using AutoMapper;
using ElvaRo.ApciPlus.Domain.Vendors.Bendix.Requests;
using ElvaRo.ApciPlus.Domain.Vendors.Bendix.Results;
using ElvaRo.ApciPlus.Interfaces;
using ElvaRo.ApciPlusWrapper.Commands.FileTransfer.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Bendix;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using System;
using System.Linq;
using System.Net;
using ApciCommunication = Torronix.ApciPlus.Communication;
using ApciMixedParameters = Torronix.ApciPlus.MixedArchitectures;
using Tea2PlusCommands = Torronix.ApciPlus.Tea2Plus.Commands;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper;

public partial class DomainToApciPlusProfile : Profile
{
    /// <summary>
    /// Builds a new ConnectionSettings from two mapped halves. A null src hands back the incoming
    /// dest as it came, which may itself be null.
    /// </summary>
    private ApciCommunication.ConnectionSettings ConvertConnectionSettings(IConnectionSettings src,
        ApciCommunication.ConnectionSettings dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // The adapter settings go through the mapper, and the concrete adapter type is chosen
        // later by a runtime-type switch such as the one in ConvertAdapterSettings.
        var adapterSettings = ctx.Mapper.Map<ApciCommunication.IAdapterSettings>(src.AdapterSettings);
        var communicationSettings =
            ctx.Mapper.Map<ApciCommunication.ICommunicationSettings>(src.CommunicationSettings);
        return new ApciCommunication.ConnectionSettings(adapterSettings, communicationSettings);
    }

    private static Torronix.ApciPlus.DoIP.DoipDirectCommunicationSetting ConvertDoipDirectCommunicationSetting(
        IDoipDirectCommunicationSetting src, Torronix.ApciPlus.DoIP.DoipDirectCommunicationSetting? dest)
    {
        if (src == null)
        {
            return dest;
        }

        if (string.IsNullOrWhiteSpace(src.IpAddress))
        {
            return dest;
        }

        // IPAddress.TryParse accepts both IPv4 and IPv6 text, and the parsed value is what the new
        // setting wraps.
        if (!IPAddress.TryParse(src.IpAddress, out var ip))
        {
            return dest;
        }

        return new Torronix.ApciPlus.DoIP.DoipDirectCommunicationSetting(ip);
    }

    private Tea2PlusCommands.Tea2PlusDoipEntityRequest ConvertTea2PlusDoipEntityRequest(
        Tea2PlusDoipEntityRequest src, Tea2PlusCommands.Tea2PlusDoipEntityRequest dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // The mapped adapter decides whether the request can be built at all: only an adapter that
        // implements IDoipAdapter can carry a DoIP entity request.
        var adapter = ctx.Mapper.Map<ApciCommunication.IAdapter>(src.Adapter);

        // A null mapped adapter also fails this pattern, and the message then holds an empty type
        // name, because adapter?.GetType() yields null.
        if (adapter is not Torronix.ApciPlus.DoIP.IDoipAdapter doipAdapter)
        {
            throw new NotSupportedException(
                $"{adapter?.GetType().FullName} does not support DoIP entity requests.");
        }

        dest = new Tea2PlusCommands.Tea2PlusDoipEntityRequest(doipAdapter)
        {
            Properties =
                ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest.DoipEntityRequestProperties>(
                    src.Properties)
        };
        return dest;
    }

    /// <summary>
    /// The mapped connection is a constructor argument, while priority and the abort flag are plain
    /// copies. The specification, control and node are set only when present, so whatever the
    /// constructor set for them stays when they are absent.
    /// </summary>
    private static Tea2PlusCommands.Tea2PlusFileTransfer ConvertTea2PlusFileTransferRequest(
        Tea2PlusFileTransferRequest src, Tea2PlusCommands.Tea2PlusFileTransfer dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        dest = new Tea2PlusCommands.Tea2PlusFileTransfer(ctx.Mapper.Map<ApciCommunication.IConnection>(src.Connection))
        {
            Priority = src.Priority,
            AbortOnFileError = src.AbortOnFileError
        };

        if (src.Specification != null)
        {
            dest.Specification = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.FileTransfer.IFileTransferSpecification>(src.Specification);
        }

        if (src.Control != null)
        {
            dest.Control = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.FileTransfer.IFileTransferControl>(src.Control);
        }

        if (src.Node != null)
        {
            var node = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.INode>(src.Node);
            // The node is attached through SetNode, not through a property initializer.
            dest.SetNode(node);
        }

        return dest;
    }

    /// <summary>
    /// Follows the same pattern as the file-transfer converter. The connection goes into the
    /// constructor, the action is mapped, and the fingerprint, data source and node are applied
    /// only when non-null.
    /// </summary>
    private static Tea2PlusCommands.Tea2PlusParameterControl ConvertTea2PlusParameterControlRequest(
        Tea2PlusParameterControlRequest src,
        Tea2PlusCommands.Tea2PlusParameterControl dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        dest = new Tea2PlusCommands.Tea2PlusParameterControl(ctx.Mapper.Map<ApciCommunication.IConnection>(src.Connection))
        {
            Priority = src.Priority,
            Action = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.ControlAction>(src.Action)
        };

        if (src.Fingerprint != null)
        {
            dest.Fingerprint = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint>(src.Fingerprint);
        }

        if (src.DataSource != null)
        {
            // The single source data source is appended to the command's DataSources collection
            // instead of replacing it.
            dest.DataSources.Add(ctx.Mapper.Map<IProdComDataSource>(src.DataSource));
        }

        if (src.Node != null)
        {
            dest.SetNode(ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode>(src.Node));
        }

        return dest;
    }


    /// <summary>
    /// Maps the test before creating the run, then sets the connection, fingerprint and test
    /// together. The node and the data source are added afterwards, and only when present.
    /// </summary>
    private Tea2PlusCommands.Tea2PlusOnVehicleTestRun ConvertTea2PlusOnVehicleTestRunRequest(
        Tea2PlusOnVehicleTestRunRequest src, Tea2PlusCommands.Tea2PlusOnVehicleTestRun dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var apciTest = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusOnVehicleTest>(src.Test);
        var ret = new Tea2PlusCommands.Tea2PlusOnVehicleTestRun
        {
            Connection = ctx.Mapper.Map<ApciCommunication.IConnection>(src.Connection),
            Fingerprint = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint>(src.FingerPrint),
            Test = apciTest
        };
        if (src.Node != null)
        {
            ret.SetNode(ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.INode>(src.Node));
        }

        if (src.DataSource != null)
        {
            ret.DataSources.Add(ctx.Mapper.Map<IProdComDataSource>(src.DataSource));
        }

        return ret;
    }

    /// <summary>
    /// Turns the wrapper's Bendix run request into the domain request of the same name. Only the
    /// connection goes through the mapper; the fingerprint, test id and physical address are copied
    /// as they are.
    /// </summary>
    private ElvaRo.ApciPlus.Domain.Vendors.Bendix.Requests.BendixOnVehicleTestRunRequest ConvertBendixOnVehicleTestRunRequest(
        ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Bendix.BendixOnVehicleTestRunRequest src,
        ElvaRo.ApciPlus.Domain.Vendors.Bendix.Requests.BendixOnVehicleTestRunRequest dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return new ElvaRo.ApciPlus.Domain.Vendors.Bendix.Requests.BendixOnVehicleTestRunRequest
        {
            Connection = ctx.Mapper.Map<ApciCommunication.IConnection>(src.Connection),
            Fingerprint = src.FingerPrint,
            TestId = src.TestId,
            PhysicalAddress = src.PhysicalAddress
        };
    }


    /// <summary>
    /// Has no null guard: src must not be null, because src.Test is read directly. The dest
    /// argument is not used; the result is simply the mapping of the inner test.
    /// </summary>
    private Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusOnVehicleTest ConvertTea2PlusOnVehicleTest(IOnVehicleTest src,
        Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusOnVehicleTest dest, ResolutionContext ctx)
    {
        return ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusOnVehicleTest>(src.Test);
    }


    /// <summary>
    /// A null record gives an empty array, not dest. Otherwise the record's runtime type picks the
    /// flattening: struct first, then bit field, then blob, so a record that matches more than one
    /// interface takes the first branch. Any other record type throws ArgumentOutOfRangeException.
    /// </summary>
    private static byte[] ConvertValueRecordToByteArray(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord src,
        byte[] dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return Array.Empty<byte>();
        }

        return src switch
        {
            ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IStructRecord structRecord => ConvertStructToByteArray(structRecord),
            ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBitFieldRecord bitFieldRecord => ConvertBitFieldToByteArray(bitFieldRecord),
            ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBlobRecord blobRecord => blobRecord.Bytes,
            _ => throw new ArgumentOutOfRangeException(nameof(src))
        };
    }

    /// <summary>
    /// Picks the library's settings type from the runtime type of src, trying the four cases in
    /// order. NIC settings are not mapped: their Wrapped object is returned directly. Any other
    /// type throws ArgumentOutOfRangeException.
    /// </summary>
    private ApciCommunication.IAdapterSettings ConvertAdapterSettings(IAdapterSettings src,
        ApciCommunication.IAdapterSettings dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return src switch
        {
            IVocom2Rp1210ClientAdapterSettings vocom2Rp1210ClientAdapterSettings => ctx.Mapper.Map<Torronix.ApciPlus.Vocom2Rp1210Client.Vocom2Rp1210ClienAdapterSettings>(vocom2Rp1210ClientAdapterSettings),
            IGenericRP1210AAdapterSettings genericRp1210AAdapterSettings => ctx.Mapper.Map<Torronix.ApciPlus.GenericRp1210.GenericRP1210AAdapterSettings>(genericRp1210AAdapterSettings),
            IGenericRP1210BAdapterSettings genericRp1210BAdapterSettings => ctx.Mapper.Map<Torronix.ApciPlus.GenericRp1210.GenericRp1210BAdapterSettings>(genericRp1210BAdapterSettings),
            NicAdapterSettings nicAdapterSettings => nicAdapterSettings.Wrapped,
            _ => throw new ArgumentOutOfRangeException(nameof(src))
        };
    }

    /// <summary>
    /// Returns the bytes of the first member, in Members.Values order, whose value record is a
    /// blob; every other member is ignored. For example, members (bit field, blob [1,2], blob [3])
    /// give [1,2]. If no member holds a blob, including when Members is empty, First throws
    /// InvalidOperationException.
    /// </summary>
    private static byte[] ConvertStructToByteArray(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IStructRecord src)
    {
        if (src == null)
        {
            return Array.Empty<byte>();
        }

        return src.Members.Values
            .Select(member => new
                { member, blobRecord = member.ValueRecord as ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBlobRecord })
            .Where(a => a.blobRecord != null)
            .Select(a => a.blobRecord.Bytes).First();
    }

    /// <summary>
    /// Each member with a non-null enum value adds one byte, parsed from that value's string form,
    /// and the order follows Members.Values. For example, enum values 3 and 7 give [3,7]. Members
    /// without a value are skipped. Text that is not a number from 0 to 255 makes byte.Parse throw.
    /// </summary>
    private static byte[] ConvertBitFieldToByteArray(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IBitFieldRecord src)
    {
        if (src == null)
        {
            return Array.Empty<byte>();
        }

        return src.Members.Values
            .Where(bit => bit.EnumRecord?.Value?.Value != null)
            .Select(bit => byte.Parse(bit.EnumRecord.Value.Value.ToString())).ToArray();
    }

    /// <summary>
    /// The Tea2 node is a constructor argument. The data source is the wrapped library object cast
    /// to ITestDataSource, so a wrapped object of another type throws InvalidCastException.
    /// </summary>
    private static Torronix.ApciPlus.Tea2.Tea2Test ConvertTea2Test(Tea2OnVehicleTestRequest src,
        Torronix.ApciPlus.Tea2.Tea2Test dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return new Torronix.ApciPlus.Tea2.Tea2Test(ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Tea2Node>(src.Tea2Node))
        {
            DataSource = (Torronix.ApciPlus.Tea2.DataSource.ITestDataSource)src.DataSource.Wrapped,
            Connection = ctx.Mapper.Map<ApciCommunication.IConnection>(src.Connection)
        };
    }

    /// <summary>
    /// Shares its request type with ConvertTea2Test but sets no data source. It maps the connection
    /// to the concrete Connection class rather than to the IConnection interface.
    /// </summary>
    private static Torronix.ApciPlus.Tea2.Tea2DataReset ConvertTea2DataReset(Tea2OnVehicleTestRequest src,
        Torronix.ApciPlus.Tea2.Tea2DataReset dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        return new Torronix.ApciPlus.Tea2.Tea2DataReset(ctx.Mapper.Map<Torronix.ApciPlus.Tea2.Tea2Node>(src.Tea2Node))
        {
            Connection = ctx.Mapper.Map<ApciCommunication.Connection>(src.Connection),
        };
    }

    /// <summary>
    /// Single requires exactly one OVT code: none, or two or more, throws
    /// InvalidOperationException. The code filter and the MSW part-number filter are joined with
    /// And, so both conditions apply together. The dest argument is ignored and src is not
    /// null-checked.
    /// </summary>
    private Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.ITestFilter>
        ConvertTestCodeFilter(TestCodeFilter src,
            Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.ITestFilter> dest,
            ResolutionContext ctx)
    {
        var single = src.OvtCodes.Single();
        return Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.ITestFilter>.And(
            new Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.TestCodeFilter([single]),
            new Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.TestMswFilter([
                src.MswPartnumber
            ]));
    }

    private Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.ITestProperties ConvertTestProperties(
        TestProperty src, Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.ITestProperties dest,
        ResolutionContext ctx)
    {
        // The source flags are handed to the TEA2+ wrapper by value (the two enums share their
        // bits), without being mapped.
        return new Torronix.ApciPlus.Tea2Plus.Commands.OnVehicleTestRequest.Tea2PlusTestProperties((Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.TestProperty)src);
    }


    /// <summary>
    /// The filter and properties are mapped and the priority is copied. The node and the data
    /// source are added only when present, so a request without them leaves those parts at their
    /// defaults.
    /// </summary>
    private Tea2PlusCommands.Tea2PlusOnVehicleTestRequest ConvertTea2PlusOnVehicleTestRequest(
        Tea2PlusOnVehicleTestRequest src,
        Tea2PlusCommands.Tea2PlusOnVehicleTestRequest dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var ret = new Tea2PlusCommands.Tea2PlusOnVehicleTestRequest
        {
            Filter =
                ctx.Mapper
                    .Map<Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.ITestFilter>>(
                        src.Filter),
            Priority = src.Priority,
            Properties = ctx.Mapper
                .Map<Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.ITestProperties>(src.Properties)
        };
        if (src.Node != null)
        {
            ret.SetNode(ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode>(src.Node));
        }

        if (src.DataSource != null)
        {
            ret.DataSources.Add(ctx.Mapper.Map<IProdComDataSource>(src.DataSource));
        }

        return ret;
    }


    /// <summary>
    /// Converts every parameter by its runtime type before the command is built. The interfaces are
    /// tried in order, so a parameter implementing several of them takes the first matching branch.
    /// Any other kind stops the whole conversion with NotSupportedException.
    /// </summary>
    private Tea2PlusCommands.Tea2PlusParameterMonitoring ConvertTea2PlusParameterMonitoringRequest(
        Tea2PlusParameterMonitoringRequest src,
        Tea2PlusCommands.Tea2PlusParameterMonitoring dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }


        var parameters = new System.Collections.Generic.List<Torronix.ApciPlus.Architecture.Entities.IParameter>();
        // ForEach here is the extension imported from Akka.Util.Internal, and it runs the switch
        // once per parameter in enumeration order.
        src.Parameters.ForEach(p => parameters.Add(p switch
        {
            IMixedParameter mixedParameter => ctx.Mapper.Map<ApciMixedParameters.MixedParameter>(mixedParameter),
            IAddressParameter addressParameter => ctx.Mapper.Map<Torronix.ApciPlus.Tea2.AddressParameter>(
                addressParameter),
            IPidParameter pidParameter => ctx.Mapper.Map<Torronix.ApciPlus.Tea2.PidParameter>(pidParameter),
            IPpidParameter ppidParameter => ctx.Mapper.Map<Torronix.ApciPlus.Tea2.PpidParameter>(ppidParameter),
            ITea2PlusParameter mcdParameter =>
                ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter>(mcdParameter),
            _ => throw new NotSupportedException($"{p.GetType()} parameter not supported for monitoring")
        }));


        // Unlike the optional parts of the other converters, the security data source, fingerprint
        // and node are always passed through the mapper here, with no null checks first.
        return new Tea2PlusCommands.Tea2PlusParameterMonitoring
        {
            Connection = ctx.Mapper.Map<ApciCommunication.IConnection>(src.Connection),
            AlwaysReportProgress = src.AlwaysReportProgress,
            ReportCompleteHistoryOnCompletion = src.ReportCompleteHistoryOnCompletion,
            SecuritySource =
                ctx.Mapper.Map<IProdComDataSource>(src.SecurityDataSource),
            MonitoringInterval = src.MonitoringInterval,
            Fingerprint = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint>(src.Fingerprint),
            Node = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.INode>(src.Node),
            Parameters = parameters
        };
    }


    /// <summary>
    /// Uses the same per-parameter switch as the TEA2+ monitoring converter, but the result has no
    /// fingerprint or security source.
    /// </summary>
    private Torronix.ApciPlus.Tea2.ParameterMonitoring ConvertTea2ParameterMonitoringRequest(
        Tea2ParameterMonitoringRequest src, Torronix.ApciPlus.Tea2.ParameterMonitoring dest,
        ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        var parameters = new System.Collections.Generic.List<Torronix.ApciPlus.Architecture.Entities.IParameter>();
        src.Parameters.ForEach(p => parameters.Add(p switch
        {
            IMixedParameter mixedParameter => ctx.Mapper.Map<ApciMixedParameters.MixedParameter>(mixedParameter),
            IAddressParameter addressParameter => ctx.Mapper.Map<Torronix.ApciPlus.Tea2.AddressParameter>(
                addressParameter),
            IPidParameter pidParameter => ctx.Mapper.Map<Torronix.ApciPlus.Tea2.PidParameter>(pidParameter),
            IPpidParameter ppidParameter => ctx.Mapper.Map<Torronix.ApciPlus.Tea2.PpidParameter>(ppidParameter),
            ITea2PlusParameter mcdParameter =>
                ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter>(mcdParameter),
            _ => throw new NotSupportedException($"{p.GetType()} parameter not supported for monitoring")
        }));

        return new Torronix.ApciPlus.Tea2.ParameterMonitoring
        {
            Connection = ctx.Mapper.Map<ApciCommunication.IConnection>(src.Connection),
            AlwaysReportProgress = src.AlwaysReportProgress,
            ReportCompleteHistoryOnCompletion = src.ReportCompleteHistoryOnCompletion,
            MonitoringInterval = src.MonitoringInterval,
            Node = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.INode>(src.Node),
            Parameters = ctx.Mapper.Map<System.Collections.Generic.List<Torronix.ApciPlus.Architecture.Entities.IParameter>>(parameters)
        };
    }

    /// <summary>
    /// Rebuilds a TEA2+ parameter by combining two inputs: the identity and presentation come from
    /// dest, and the definition data comes from src.
    /// </summary>
    private Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter ConvertParameterDefinitionToTea2PlusParameter(
        Torronix.ApciPlus.Architecture.ValueRecord.IParameterDefinition src,
        Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter dest, ResolutionContext ctx)
    {
        if (src == null)
        {
            return dest;
        }

        // The caption, description and id code are read from dest, so a non-null dest is required
        // whenever src is non-null.
        var caption = new Torronix.ApciPlus.Tea2Plus.ValueRecord.TextPropertyValue(dest.Caption);
        var description = new Torronix.ApciPlus.Tea2Plus.ValueRecord.TextPropertyValue(dest.Description);
        var presentation = new Torronix.ApciPlus.Tea2Plus.Entities.ParameterPresentation(caption, description, dest.Id.Code);
        // The rebuilt parameter takes the value record, policy flags, controllability and access
        // mode of the definition in src.
        return new Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter(dest.Id, src.ValueRecord, src.ParameterPolicyFlags,
            presentation, null, src.IsControllable, false,
            src.AccessMode);
    }
}
