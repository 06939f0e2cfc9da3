/*
 * Converts wrapper request, filter, fault-property, adapter-settings and protocol objects into the
 * matching ApciPlus library objects, as custom converter methods of an AutoMapper profile. Each
 * converter receives the source, the destination AutoMapper offers and the resolution context.
 * Most of them build a fresh library object and hand nested members such as connection,
 * fingerprint, node, vehicle, filters and data source back to ctx.Mapper, so each result also
 * depends on the other mappings registered in the profile. Most converters return the given
 * destination unchanged for a null source, and copy optional members only when they are non-null.
 * Protocols and adapter settings are dispatched by runtime type, and unsupported types raise
 * ArgumentOutOfRangeException.
 */
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Vocom2Rp1210Client;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Tea2Node = Torronix.ApciPlus.Tea2.Tea2Node;
using Tea2SoftwareDownload = Torronix.ApciPlus.Tea2.SoftwareDownload;
using Tea2Fingerprint = Torronix.ApciPlus.Tea2.Fingerprint;
using Tea2PlusSoftwareDownload = Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusSoftwareDownload;
using Tea2PlusFingerprint = Torronix.ApciPlus.Tea2Plus.Entities.Fingerprint;
using Tea2PlusVehicleParameterRequest = Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehicleParameterRequest;
using Tea2VehicleParameterRequest = Torronix.ApciPlus.Tea2.VehicleParameterRequest;
using Tea2PlusSoftwareDownloadRequest = ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus.Tea2PlusSoftwareDownloadRequest;
using Tea2SoftwareDownloadRequest = ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2.Tea2SoftwareDownloadRequest;

using System.Linq;
using System.Collections.Generic;
using AutoMapper;
using Tea2PlusDownloadSpecification = Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Entities;

using Tea2PlusTea2PlusParameterRequest = Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusParameterRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using ElvaRo.ApciPlusWrapper.Commands.Parameter;

using ElvaRo.ApciPlusWrapper.Commands.VehicleFault;
using ElvaRo.ApciPlusWrapper.Commands.Fault;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Tea2Plus = Torronix.ApciPlus.Tea2Plus;
using Tea2PlusVehicleFaultRequest = Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehicleFaultRequest;
using Tea2VehicleFaultRequest = Torronix.ApciPlus.Tea2.VehicleFaultRequest;
using Iso15765NetworkLayer = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Iso15765NetworkLayer;
using SaeJ1587 = Torronix.ApciPlus.Communication.SaeJ1587;
using System.Runtime.CompilerServices;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Extensions;
namespace ElvaRo.ApciPlusWrapper.Services.Mapper
{
    /// <summary>
    /// Defines the <see cref="DomainToApciPlusProfile" />
    /// </summary>
    public partial class DomainToApciPlusProfile : AutoMapper.Profile
    {
        #region Private Methods

        /// <summary>
        /// Convert Tea2PlusVehicleParameterRequest.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Tea2PlusVehicleParameterRequest"/>.</returns>
        private Tea2PlusVehicleParameterRequest ConvertTea2PlusVehicleParameterRequest(
            ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2Plus.Tea2PlusVehicleParameterRequest src, Tea2PlusVehicleParameterRequest dest, global::AutoMapper.ResolutionContext ctx)
        {
            // A null source yields the destination AutoMapper passed in, unchanged, instead of a
            // new request; the same guard opens most converters below.
            if (src == null)
            {
                return dest;
            }

            // The constructor receives the mapped connection, both abort flags and, through the
            // initializer, the priority. Optional members are filled in afterwards, so each one is
            // mapped only when the source provides it.
            var returnValue = new Tea2PlusVehicleParameterRequest(
                ctx.Mapper.Map<Torronix.ApciPlus.Communication.IConnection>(src.Connection),
                src.AbortOnError,
                src.AbortOnAdapterError)
            {
                Priority = src.Priority
            };
            // Each optional member is copied only when it is non-null, so a missing source member
            // leaves the new request's own value in place instead of assigning a mapped null.
            if (src.ParameterContext != null)
            {
                returnValue.ParameterContext = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.ParameterContext>(src.ParameterContext);
            }
            // Connection was already mapped once for the constructor; when present it is mapped a
            // second time and assigned to the property after construction.
            if (src.Connection != null)
            {
                returnValue.Connection = ctx.Mapper.Map<Torronix.ApciPlus.Communication.IConnection>(src.Connection);
            }
            if (src.Fingerprint != null)
            {
                // Fingerprint maps to the Tea2Plus fingerprint entity, the same target type the
                // Tea2Plus parameter and download converters use.
                returnValue.Fingerprint = ctx.Mapper.Map<Tea2PlusFingerprint>(src.Fingerprint);
            }
            if (src.Vehicle != null)
            {
                // The vehicle goes through the IVehicle interface mapping and is applied with
                // SetVehicle rather than a property assignment.
                returnValue.SetVehicle(ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.IVehicle>(src.Vehicle));
            }
            if (src.Properties != null)
            {
                returnValue.Properties = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterProperties>(src.Properties);
            }
            if (src.Filter != null)
            {
                returnValue.Filter = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>>(src.Filter);
            }
            if (src.DataSource != null)
            {
                // The mapped data source is cast to the library interface, so any
                // IElvaRoDataSource mapping must yield an object that also implements
                // IDataSource or this cast throws. Only one source is added; existing entries are
                // kept.
                returnValue.DataSources.Add(ctx.Mapper.Map<IElvaRoDataSource>(src.DataSource));
            }
            return returnValue;
        }

        /// <summary>
        /// Convert ParameterProperty.
        /// </summary>
        /// <param name="src">The src.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterProperties"/>.</returns>
        private Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterProperties ConvertParameterProperty(
            ElvaRo.ApciPlusWrapper.Domain.ParameterProperty src, Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterProperties dest, global::AutoMapper.ResolutionContext ctx)
        {
            // Wraps exactly one mapped ParameterProperty in a ParameterProperties object. Unlike
            // most converters here, there is no null guard, and src goes straight to the
            // ParameterProperty mapping.
            return new Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterProperties(ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterProperty>(src));
        }

        /// <summary>
        /// Convert Tea2ParameterFilterExpression.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="global::Torronix.ApciPlus.Architecture.FilterExpression{Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter}"/>.</returns>
        private Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>
            ConvertTea2ParameterFilterExpression(
            ElvaRo.ApciPlusWrapper.Domain.IFilterExpression<ElvaRo.ApciPlusWrapper.Domain.ITea2ParameterFilter> src,
            Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter> dest,
            global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // The source filters are mapped as one read-only list of library filters, then joined
            // by the And extension into a single filter expression. For example, two domain
            // filters become one expression built from both mapped filters.
            return ctx.Mapper.Map<System.Collections.Generic.IReadOnlyList<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>>(src.Filters).And();
        }

        /// <summary>
        /// Convert Tea2PlusParameterFilterExpression.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="global::Torronix.ApciPlus.Architecture.FilterExpression{Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter}"/>.</returns>
        private Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>
            ConvertTea2PlusParameterFilterExpression(
            ElvaRo.ApciPlusWrapper.Domain.IFilterExpression<ElvaRo.ApciPlusWrapper.Domain.ITea2PlusParameterFilter> src,
            Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter> dest,
            global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // Same steps as the Tea2 variant above; only the domain filter interface of the source
            // differs.
            return ctx.Mapper.Map<System.Collections.Generic.IReadOnlyList<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>>(src.Filters).And();
        }

        /// <summary>
        /// Convert Tea2ParameterRequest.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Torronix.ApciPlus.Tea2.ParameterRequest"/>.</returns>
        private Torronix.ApciPlus.Tea2.ParameterRequest ConvertTea2ParameterRequest(
            ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2.Tea2ParameterRequest src, Torronix.ApciPlus.Tea2.ParameterRequest dest, global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }

            // Tea2 parameter requests take only the connection and AbortOnError in the
            // constructor. Unlike the Tea2Plus requests, there is no adapter-error flag,
            // fingerprint or preferred access type to carry over.
            var returnValue = new Torronix.ApciPlus.Tea2.ParameterRequest(
                ctx.Mapper.Map<Torronix.ApciPlus.Communication.IConnection>(src.Connection),
                src.AbortOnError)
            {
                Priority = src.Priority
            };

            if (src.ParameterContext != null)
            {
                returnValue.ParameterContext = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.ParameterContext>(src.ParameterContext);
            }
            if (src.Node != null)
            {
                // The node is mapped to the Tea2 node type and applied through SetNode.
                returnValue.SetNode(ctx.Mapper.Map<Tea2Node>(src.Node));
            }
            if (src.Properties != null)
            {
                returnValue.Properties = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterProperties>(src.Properties);
            }
            if (src.Filter != null)
            {
                returnValue.Filter = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>>(src.Filter);
            }
            if (src.DataSource != null)
            {
                // As in the other request converters, at most one mapped data source is added to
                // DataSources.
                returnValue.DataSources.Add(ctx.Mapper.Map<IElvaRoDataSource>(src.DataSource));
            }
            return returnValue;
        }

        /// <summary>
        /// Convert Tea2PlusParameterRequest.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Tea2PlusTea2PlusParameterRequest"/>.</returns>
        private Tea2PlusTea2PlusParameterRequest ConvertTea2PlusParameterRequest(
            ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus.Tea2PlusParameterRequest src, Tea2PlusTea2PlusParameterRequest dest, global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }

            // PreferredAccessType is mapped in the initializer with no null check, so it is
            // converted for every non-null source, together with the priority.
            var returnValue = new Tea2PlusTea2PlusParameterRequest(
                ctx.Mapper.Map<Torronix.ApciPlus.Communication.IConnection>(src.Connection),
                src.AbortOnError,
                src.AbortOnAdapterError)
            {
                Priority = src.Priority,
                PreferredAccessType = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType>(src.PreferredAccessType)
            };

            if (src.ParameterContext != null)
            {
                returnValue.ParameterContext = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.ParameterContext>(src.ParameterContext);
            }
            if (src.Fingerprint != null)
            {
                returnValue.Fingerprint = ctx.Mapper.Map<Tea2PlusFingerprint>(src.Fingerprint);
            }
            if (src.Node != null)
            {
                // This variant maps the node to Tea2PlusNode rather than the Tea2 node type.
                returnValue.SetNode(ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode>(src.Node));
            }
            if (src.Properties != null)
            {
                returnValue.Properties = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterProperties>(src.Properties);
            }
            if (src.Filter != null)
            {
                returnValue.Filter = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.FilterExpression<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>>(src.Filter);
            }
            if (src.DataSource != null)
            {
                returnValue.DataSources.Add(ctx.Mapper.Map<IElvaRoDataSource>(src.DataSource));
            }
            return returnValue;
        }

        /// <summary>
        /// Convert Tea2PlusSoftwareDownloadRequest.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Tea2PlusSoftwareDownload"/>.</returns>
        private Tea2PlusSoftwareDownload ConvertTea2PlusSoftwareDownloadRequest(ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus.Tea2PlusSoftwareDownloadRequest src,
                                                                     Tea2PlusSoftwareDownload dest,
                                                                     global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // Only Priority is copied in the initializer. Connection and Fingerprint follow when
            // present, and the rest of the download setup is built from fixed values below.
            var returnValue = new Tea2PlusSoftwareDownload
            {
                Priority = src.Priority,
            };

            if (src.Connection != null)
            {
                returnValue.Connection = ctx.Mapper.Map<Torronix.ApciPlus.Communication.IConnection>(src.Connection);
            }
            if (src.Fingerprint != null)
            {
                returnValue.Fingerprint = ctx.Mapper.Map<Tea2PlusFingerprint>(src.Fingerprint);
            }
            // The specification is a new, default-constructed DownloadSpecification; nothing from
            // the source request goes into it here.
            returnValue.Specification = new DownloadSpecification();
            // The sequence control always includes the pre-programming step with communication
            // control and DTC-setting control, and continues despite errors. Only the DoIP choice
            // and the programming bus speed come from the source.
            var sequenceControl = new Tea2PlusSoftwareDownload.AdvancedSequenceControl();
            sequenceControl.IncludePreProgrammingStep = true;
            sequenceControl.ContinueDespiteError = true;
            sequenceControl.PreProgramming.IncludeCommunicationControl = true;
            sequenceControl.PreProgramming.IncludeControlDtcSetting = true;
            // IsDoipSupported on the source decides whether the programming step uses DoIP.
            sequenceControl.UseDoipForProgrammingStep = src.IsDoipSupported;
            // The domain bus speed is converted through the mapper into the library
            // ProgrammingBusSpeed.
            sequenceControl.ProgrammingBusSpeed = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload.ProgrammingBusSpeed>(src.ProgrammingBusSpeed);
            returnValue.SequenceControl = sequenceControl;
            // The same sequence-control instance is assigned to both SequenceControl and
            // BootloaderSequenceControl, so both start from identical settings.
            returnValue.BootloaderSequenceControl = sequenceControl;
            // EraseSoftware on the source is carried over as EraseMemoryOnly.
            returnValue.EraseMemoryOnly = src.EraseSoftware;
            return returnValue;
        }

        /// <summary>
        /// Convert Tea2SoftwareDownloadRequest.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Tea2SoftwareDownload"/>.</returns>
        private Tea2SoftwareDownload ConvertTea2SoftwareDownloadRequest(ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2.Tea2SoftwareDownloadRequest src,
                                                                     Tea2SoftwareDownload dest,
                                                                     global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // SoftwarePackage and its Data are read without a check, so both must be non-null. The
            // data is materialised with ToArray and passed to SoftwarePackage.Create, and
            // DisableBroadcast is copied as is.
            var returnValue = new Tea2SoftwareDownload
            {
                Priority = src.Priority,
                DisableBroadcast = src.DisableBroadcast,
                SoftwarePackage = Torronix.ApciPlus.Tea2.SoftwarePackage.Create(src.SoftwarePackage.Data.ToArray())
            };
            if (src.Connection != null)
            {
                // Connection and fingerprint are optional. The fingerprint targets the Tea2
                // fingerprint type, not the Tea2Plus entity used by the other download converter.
                returnValue.Connection = ctx.Mapper.Map<Torronix.ApciPlus.Communication.IConnection>(src.Connection);
            }
            if (src.Fingerprint != null)
            {
                returnValue.Fingerprint = ctx.Mapper.Map<Tea2Fingerprint>(src.Fingerprint);
            }
            return returnValue;
        }

        /// <summary>
        /// Convert GenericRP1210AAdapterSettings.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="GenericRP1210AAdapterSettings"/>.</returns>
        protected virtual GenericRP1210AAdapterSettings ConvertGenericRP1210AAdapterSettings(
            ElvaRo.ApciPlusWrapper.Domain.IGenericRP1210AAdapterSettings src,
            GenericRP1210AAdapterSettings dest,
            global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // The switch has only a default branch, so every non-null source throws
            // ArgumentOutOfRangeException naming its runtime type. The method is protected
            // virtual, so a derived profile can override it to construct the settings.
            switch (src)
            {
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(src), src.GetType().FullName + " can NOT be constructed.");
            }
        }

        /// <summary>
        /// Convert GenericRP1210BAdapterSettings.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="GenericRp1210BAdapterSettings"/>.</returns>
        protected virtual GenericRp1210BAdapterSettings ConvertGenericRP1210BAdapterSettings(
            ElvaRo.ApciPlusWrapper.Domain.IGenericRP1210BAdapterSettings src,
            GenericRp1210BAdapterSettings dest,
            global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // Same behaviour as the RP1210A converter: any non-null source throws, and a derived
            // profile can override this virtual method to construct the settings.
            switch (src)
            {
                default:
                    throw new global::System.ArgumentOutOfRangeException(nameof(src), src.GetType().FullName + " can NOT be constructed.");
            }
        }

        /// <summary>
        /// Converts a list of domain diagnostic object groups into a library collection. It maps
        /// the list to an array of library groups and passes that array to the collection
        /// constructor.
        /// </summary>
        private Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection ConvertDiagnosticObjectGroupCollection(System.Collections.Generic.IReadOnlyList<ElvaRo.ApciPlusWrapper.Domain.IDiagnosticObjectGroup> src,
                                                                     Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection dest,
                                                                     global::AutoMapper.ResolutionContext ctx)
        {
            // An empty list is treated like null and dest is returned unchanged, so an empty
            // source never produces an empty library collection.
            if (src == null || !src.Any())
            {
                return dest;
            }
            return new Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection(ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroup[]>(src));
        }

        /// <summary>
        /// Convert Tea2PlusVehicleFaultRequest.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Tea2PlusVehicleFaultRequest"/>.</returns>
        private static Tea2PlusVehicleFaultRequest ConvertTea2PlusVehicleFaultRequest(ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2Plus.Tea2PlusVehicleFaultRequest src,
                                                                     Tea2PlusVehicleFaultRequest dest,
                                                                     global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // The request is created with the parameterless constructor, and every member is
            // assigned afterwards.
            var returnValue = new Tea2PlusVehicleFaultRequest();

            if (src.Filter != null)
            {
                // The IDtcFilter test comes first, so a filter implementing that interface maps to
                // the Tea2Plus DtcFilter type. Any other filter falls back to the generic
                // IFaultFilter mapping.
                if (src.Filter is ElvaRo.ApciPlusWrapper.Domain.IDtcFilter)
                {
                    returnValue.Filter = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.DtcFilter>(src.Filter);
                }
                else
                {
                    returnValue.Filter = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.Fault.IFaultFilter>(src.Filter);
                }
            }
            if (src.Connection != null)
            {
                returnValue.Connection = ctx.Mapper.Map<Torronix.ApciPlus.Communication.IConnection>(src.Connection);
            }
            if (src.Properties != null)
            {
                // Properties map to Tea2PlusFaultProperties, the type that
                // ConvertTea2PlusFaultProperties below builds from ITea2PlusFaultProperties.
                returnValue.Properties = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Commands.Fault.Tea2PlusFaultProperties>(src.Properties);
            }
            if (src.Vehicle != null)
            {
                // The vehicle is mapped through the IVehicle interface mapping and applied with
                // SetVehicle.
                returnValue.SetVehicle(ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.IVehicle>(src.Vehicle));
            }
            if (src.DataSource != null)
            {
                returnValue.DataSources.Add(ctx.Mapper.Map<IElvaRoDataSource>(src.DataSource));
            }
            // Priority is copied unconditionally, after all optional members have been handled.
            returnValue.Priority = src.Priority;
            return returnValue;
        }

        /// <summary>
        /// Convert Tea2VehicleFaultRequest.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Tea2VehicleFaultRequest"/>.</returns>
        private static Tea2VehicleFaultRequest ConvertTea2VehicleFaultRequest(ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2.Tea2VehicleFaultRequest src,
                                                                     Tea2VehicleFaultRequest dest,
                                                                     global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // Built with the parameterless constructor like its Tea2Plus counterpart, with the
            // priority assigned last.
            var returnValue = new Tea2VehicleFaultRequest();

            // Unlike the Tea2Plus fault converters, there is no DtcFilter branch, so every filter
            // goes through the generic IFaultFilter mapping.
            if (src.Filter != null)
            {
                returnValue.Filter = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.Fault.IFaultFilter>(src.Filter);
            }
            if (src.Connection != null)
            {
                returnValue.Connection = ctx.Mapper.Map<Torronix.ApciPlus.Communication.IConnection>(src.Connection);
            }
            if (src.Properties != null)
            {
                // Properties map to the Tea2 FaultProperties type rather than
                // Tea2PlusFaultProperties.
                returnValue.Properties = ctx.Mapper.Map<Torronix.ApciPlus.Tea2.FaultProperties>(src.Properties);
            }
            if (src.Vehicle != null)
            {
                returnValue.SetVehicle(ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Entities.IVehicle>(src.Vehicle));
            }
            if (src.DataSource != null)
            {
                returnValue.DataSources.Add(ctx.Mapper.Map<IElvaRoDataSource>(src.DataSource));
            }
            returnValue.Priority = src.Priority;
            return returnValue;
        }

        /// <summary>
        /// Convert Tea2PlusFaultProperties.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Torronix.ApciPlus.Tea2Plus.Commands.Fault.Tea2PlusFaultProperties"/>.</returns>
        private static Torronix.ApciPlus.Tea2Plus.Commands.Fault.Tea2PlusFaultProperties ConvertTea2PlusFaultProperties(ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFaultProperties src,
                                                                     Torronix.ApciPlus.Tea2Plus.Commands.Fault.Tea2PlusFaultProperties dest,
                                                                     global::AutoMapper.ResolutionContext ctx)
        {
            // There is no null guard, and src.Flags is read directly, so src must be non-null.
            // Each of the four members is mapped on its own and passed to the constructor in this
            // order: flags, DTC format, snapshot record number, extended data record number.
            var flags = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Commands.Fault.FaultProperty>(src.Flags);
            var dtcFormat = ctx.Mapper.Map<Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DtcFormat>(src.DtcFormat);
            var snapshotRecordNumber = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.SnapshotRecordNumber>(src.SnapshotRecordNumber);
            var extendedDataNumber = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.ExtendedDataRecordNumber>(src.ExtendedDataRecordNumber);
            return new Torronix.ApciPlus.Tea2Plus.Commands.Fault.Tea2PlusFaultProperties(flags, dtcFormat, snapshotRecordNumber, extendedDataNumber);
        }

        /// <summary>
        /// Convert Tea2PlusFaultRequest.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusFaultRequest"/>.</returns>
        private static Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusFaultRequest ConvertTea2PlusFaultRequest(ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus.Tea2PlusFaultRequest src,
                                                                     Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusFaultRequest dest,
                                                                     global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // Built like the Tea2Plus vehicle fault request, but aimed at a single node instead of
            // a vehicle.
            var returnValue = new Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusFaultRequest();

            if (src.Filter != null)
            {
                // Same IDtcFilter precedence as in ConvertTea2PlusVehicleFaultRequest: DTC filters
                // map to DtcFilter, and all others map to IFaultFilter.
                if (src.Filter is ElvaRo.ApciPlusWrapper.Domain.IDtcFilter)
                {
                    returnValue.Filter = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.DtcFilter>(src.Filter);
                }
                else
                {
                    returnValue.Filter = ctx.Mapper.Map<Torronix.ApciPlus.Architecture.Commands.Fault.IFaultFilter>(src.Filter);
                }
            }
            if (src.Connection != null)
            {
                returnValue.Connection = ctx.Mapper.Map<Torronix.ApciPlus.Communication.IConnection>(src.Connection);
            }
            if (src.Properties != null)
            {
                returnValue.Properties = ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Commands.Fault.Tea2PlusFaultProperties>(src.Properties);
            }
            // At most one mapped data source is added; this request has no vehicle member to set.
            if (src.DataSource != null)
            {
                returnValue.DataSources.Add(ctx.Mapper.Map<IElvaRoDataSource>(src.DataSource));
            }
            returnValue.Priority = src.Priority;
            // Unlike the other members, the node is mapped and set without a null check, so
            // SetNode is called for every non-null source with whatever the node mapping returns.
            returnValue.SetNode(ctx.Mapper.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode>(src.Node));
            return returnValue;
        }

        /// <summary>
        /// Convert Vocom2Rp1210ClientAdapterSettings.
        /// </summary>
        /// <param name="src">The src.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Vocom2Rp1210ClienAdapterSettings"/>.</returns>
        protected virtual Vocom2Rp1210ClienAdapterSettings ConvertVocom2Rp1210ClientAdapterSettings(
            ElvaRo.ApciPlusWrapper.Domain.IVocom2Rp1210ClientAdapterSettings src,
            Vocom2Rp1210ClienAdapterSettings dest,
            global::AutoMapper.ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // IpAddress, BusSpeed, SetAllFiltersToPass and UseSsl go to the constructor, while
            // Channel has no constructor parameter and is set in the initializer. BusSpeed is also
            // assigned there, and because the initializer runs after the constructor, the property
            // ends up holding src.BusSpeed.
            return new Vocom2Rp1210ClienAdapterSettings(
                    src.IpAddress,
                    src.BusSpeed,
                    src.SetAllFiltersToPass,
                    src.UseSsl)
            {
                Channel = src.Channel,
                BusSpeed = src.BusSpeed
            };
        }

        /// <summary>
        /// Convert Protocol.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The destination.</param>
        /// <param name="ctx">The context.</param>
        /// <returns>The <see cref="Torronix.ApciPlus.Communication.IProtocol"/>.</returns>
        protected virtual Torronix.ApciPlus.Communication.IProtocol ConvertProtocol(ElvaRo.ApciPlusWrapper.Domain.IProtocol src, Torronix.ApciPlus.Communication.IProtocol dest, ResolutionContext ctx)
        {
            if (src == null)
            {
                return dest;
            }
            // Cases are tested top to bottom and the first match wins, so a source implementing
            // several protocol interfaces is mapped as the earliest listed one, starting with ISO
            // 15765.
            switch (src)
            {
                // Each supported interface maps to its library protocol class: ISO 15765 to its
                // network layer, SAE J1587 and SAE J1939 to their classes, and ISO 13400 to the
                // DoIP network layer.
                case IIso15765Protocol iso15765Protocol:
                    return ctx.Mapper.Map<Iso15765NetworkLayer>(iso15765Protocol);
                case ISaeJ1587Protocol saeJ1587Protocol:
                    return ctx.Mapper.Map<SaeJ1587>(saeJ1587Protocol);
                case ISaeJ1939Protocol saeJ1939Protocol:
                    return ctx.Mapper.Map<Torronix.ApciPlus.Communication.SaeJ1939>(saeJ1939Protocol);
                case IIso13400Protocol iso13400Protocol:
                    return ctx.Mapper.Map<Torronix.ApciPlus.DoIP.Iso13400NetworkLayer>(iso13400Protocol);
                // Any other protocol type throws ArgumentOutOfRangeException carrying the source's
                // runtime type name.
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(src), src.GetType().FullName + " can NOT be constructed.");
            }
        }
        #endregion Private Methods
    }
}
