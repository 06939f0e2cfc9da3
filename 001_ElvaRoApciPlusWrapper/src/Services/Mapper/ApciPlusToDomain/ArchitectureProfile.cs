using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Vocom2Rp1210Client;
using ElvaRo.ApciPlusWrapper.Commands.Architecture;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using Vocom2V3 = Torronix.ApciPlus.Vocom2Rp1210Client.Vocom2V3;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

/// <summary>
/// A <see cref="Profile"/> used by the <see cref="Profile"/> to configure the automatic mappings from ApciPlusLibrary to Domain classes.
/// </summary>
public partial class ArchitectureProfile : Profile
{
   /// <summary>
   /// Bit position of the VBat status within the hardware device status.
   /// </summary>
   private const int VBatStatusBitPosition = 6;

   /// <summary>
   /// Holds the <see cref="IDomainFactory"/> to use when creating Domain specific objects.
   /// </summary>
   private readonly IDomainFactory domainFactory;

   /// <summary>
   /// Initializes a new instance of the <see cref="ArchitectureProfile"/> class.
   /// </summary>
   /// <param name="domainFactory"> The <see cref="IDomainFactory"/> to use when creating Domain specific objects. </param>
   public ArchitectureProfile (IDomainFactory domainFactory)
   {
      // The factory is checked here because ConvertVocom2V3 uses it later, when mapping runs, not
      // while the profile is built.
      ArgumentNullException.ThrowIfNull (domainFactory, nameof (domainFactory));

      this.domainFactory = domainFactory;

      // Progress events report detection still in progress, so the final ArchitectureResults stay
      // unset and Cancelled is always false.
      _ = CreateMap<ArchitectureRequestProgressChangeArgs, IArchitectureResponse, ArchitectureResponse> ()
         .ForMember (
            dest => dest.Progress,
            opt => opt.MapFrom (src => src.ProgressPercentage)
         )
         .ForMember (
            dest => dest.Protocols,
            opt => opt.MapFrom (src => src.Architectures)
         )
         .ForMember (
            dest => dest.Cancelled,
            opt => opt.MapFrom (_ => false)
         )
         .ForMember (
            dest => dest.ArchitectureResults,
            opt => opt.Ignore ()
         ) // This must explicitly been specified to avoid an exception of unmapped member.
         .ForMember (
            dest => dest.Error,
            opt => opt.Ignore ()
         ); // This must explicitly been specified to avoid an exception of unmapped member.

      // A final results object always reports 100 percent progress and not cancelled; both
      // Protocols and ArchitectureResults are built from the same source by their own maps.
      _ = CreateMap<Torronix.ApciPlus.Tools.ArchitectureResults, IArchitectureResponse, ArchitectureResponse> ()
         .ForMember (
            dest => dest.Progress,
            opt => opt.MapFrom (_ => 100)
         )
         .ForMember (
            dest => dest.Protocols,
            opt => opt.MapFrom (src => src)
         )
         .ForMember (
            dest => dest.ArchitectureResults,
            opt => opt.MapFrom (src => src)
         )
         .ForMember (
            dest => dest.Cancelled,
            opt => opt.MapFrom (_ => false)
         )
         .ForMember (
            dest => dest.Error,
            opt => opt.Ignore ()
         ); // This must explicitly been specified to avoid an exception of unmapped member.

      // Include makes a mapping to the general IProtocol use the derived map of the runtime source
      // type. A protocol type not listed here maps only through the base map.
      _ = CreateMap<Torronix.ApciPlus.Communication.IProtocol, IProtocol> ()
         .Include<Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Iso15765NetworkLayer, IIso15765Protocol> ()
         .Include<Torronix.ApciPlus.Communication.SaeJ1587, ISaeJ1587Protocol> ()
         .Include<Torronix.ApciPlus.Communication.SaeJ1939, ISaeJ1939Protocol> ()
         .Include<Iso13400NetworkLayer, IIso13400Protocol> ();

      _ = CreateMap<Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Iso15765NetworkLayer, IIso15765Protocol, Iso15765Protocol> ();
      _ = CreateMap<Torronix.ApciPlus.Communication.SaeJ1587, ISaeJ1587Protocol, SaeJ1587Protocol> ();
      _ = CreateMap<Torronix.ApciPlus.Communication.SaeJ1939, ISaeJ1939Protocol, SaeJ1939Protocol> ();
      _ = CreateMap<Iso13400NetworkLayer, IIso13400Protocol, Iso13400Protocol> ();

      _ = CreateMap<Torronix.ApciPlus.Architecture.Commands.IArchitectureResults, Domain.IArchitectureResults, Domain.ArchitectureResults> ()
         .ForMember
         (
            dest => dest.Iso15765Results,
            opt => opt.MapFrom (src => src.Iso15765Results)
         ).ForMember
         (
            dest => dest.J1587Results,
            opt => opt.MapFrom (src => src.J1587Results)
         ).ForMember
         (
            dest => dest.J1939Results,
            opt => opt.MapFrom (src => src.J1939Results)
         ).ForMember
         (
            dest => dest.Iso13400Result,
            opt => opt.MapFrom (src => src.Iso13400Result)
         );

      // This map flattens the per family results into one protocol list and is used for the
      // Protocols member of the results map above.
      CreateMap<Torronix.ApciPlus.Architecture.Commands.IArchitectureResults, IReadOnlyList<IProtocol>> ()
         .ConvertUsing (ConvertProtocolListFromArchitectureResults);

      // Name and Description are ignored because the result object has no matching members, and
      // configuration validation would otherwise report them as unmapped.
      _ = CreateMap<Torronix.ApciPlus.Architecture.Commands.Iso15765Result, IIso15765Protocol, Iso15765Protocol> ()
         .ForMember (nameof (IIso15765Protocol.Name), opt => opt.Ignore ())
         .ForMember (nameof (IIso15765Protocol.Description), opt => opt.Ignore ());

      _ = CreateMap<Torronix.ApciPlus.Architecture.Commands.Iso15765Result, IIso15765Result, Domain.Iso15765Result> ()
         .ForMember (
            dest => dest.Protocol, opt =>
            opt.Ignore ()
         ) // This must explicitly been specified to avoid an exception of unmapped member.
         .ForMember (
            dest => dest.CanIdResults,
            opt => opt.MapFrom (src => src.CanIdResults)
         );

      _ = CreateMap<Torronix.ApciPlus.Tools.CanIdResult, ICanIdResult, Domain.CanIdResult> ();

      _ = CreateMap<Torronix.ApciPlus.Architecture.Commands.J1587Result, IJ1587Result, Domain.J1587Result> ()
         .ForMember (dest => dest.Protocol, opt => opt.MapFrom (src => src.Protocol));

      _ = CreateMap<Torronix.ApciPlus.Architecture.Commands.J1587Result, ISaeJ1587Protocol, SaeJ1587Protocol> ()
         .ForMember (nameof (ISaeJ1587Protocol.Name), opt => opt.Ignore ())
         .ForMember (nameof (ISaeJ1587Protocol.Description), opt => opt.Ignore ());

      _ = CreateMap<Torronix.ApciPlus.Architecture.Commands.J1939Result, IJ1939Result, Domain.J1939Result> ()
         .ForMember (
            dest => dest.Protocol, opt =>
            opt.MapFrom (src => src.Protocol)
         );

      _ = CreateMap<Torronix.ApciPlus.Architecture.Commands.J1939Result, ISaeJ1939Protocol, SaeJ1939Protocol> ()
         .ForMember (nameof (ISaeJ1939Protocol.Name), opt => opt.Ignore ())
         .ForMember (nameof (ISaeJ1939Protocol.Description), opt => opt.Ignore ());
         
      // Mapping Iso13400Result -> IIso13400Result
      _ = CreateMap<Torronix.ApciPlus.Architecture.Commands.Iso13400Result, IIso13400Result, Domain.Iso13400Result> ()
         .ForMember (
            dest => dest.Protocol,
            opt => opt.MapFrom (src => src.Protocol)
         ).ForMember (
            dest => dest.DetectedEthernetConfiguration,
            opt => opt.MapFrom (src => src.DetectedEthernetConfiguration)
         );

      _ = CreateMap<Torronix.ApciPlus.Architecture.Commands.Iso13400Result, IIso13400Protocol, Iso13400Protocol> ()
         .ForMember (nameof (IIso13400Protocol.Name), opt => opt.Ignore ())
         .ForMember (nameof (IIso13400Protocol.Description), opt => opt.Ignore ());

      CreateMap<Torronix.ApciPlus.Communication.IAdapter, IAdapter> ()
         .ConvertUsing (ConvertAdapter);

      CreateMap<Vocom2V3, IVocom2V3> ()
         .ConvertUsing (ConvertVocom2V3);

      CreateMap<Torronix.ApciPlus.Communication.IAdapterSettings, IAdapterSettings> ()
         .ConvertUsing (ConvertAdapterSettings);

      // Buffer sizes are left unset on the domain settings; only the IP address is copied
      // explicitly.
      _ = CreateMap<Vocom2Rp1210ClienAdapterSettings, IVocom2Rp1210ClientAdapterSettings, Vocom2Rp1210ClientAdapterSettings> ()
        .ForMember (
            dest => dest.TxBufSize, opt => opt.Ignore ()
         ) // This must explicitly been specified to avoid an exception of unmapped member.
         .ForMember (
            dest => dest.RxBufSize, opt => opt.Ignore ()
         ) // This must explicitly been specified to avoid an exception of unmapped member.
         .ForMember (
            dest => dest.IpAddress, opt => opt.MapFrom (src => src.IpAddress)
         );

      CreateMap<GenericRP1210AAdapterSettings, IGenericRP1210AAdapterSettings> ()
         .ConvertUsing (ConvertGenericRp1210AAdapterSettings);

      CreateMap<Torronix.ApciPlus.GenericRp1210.GenericRp1210BAdapterSettings, IGenericRP1210BAdapterSettings> ()
         .ConvertUsing (ConvertGenericRp1210BAdapterSettings);

      // Connections are wrapped rather than copied, and they receive the mapper so the wrapper can
      // map library objects it reaches later.
      CreateMap<Torronix.ApciPlus.Communication.IConnection, IConnection, Connection> ()
         .ConvertUsing (
            (src, _, dest) => new Connection (dest.Mapper, src)
         );

      CreateMap<Torronix.ApciPlus.Communication.IConnectionSettings, IConnectionSettings> ()
         .ConvertUsing (ConvertConnectionSettings);

      // The Include calls send a source of a registered derived type to its derived map, so a
      // carrier mapped as an RP1210 connection still gets its specific wrapper.
      _ = CreateMap<Torronix.ApciPlus.Rp1210.IRp1210Connection, Domain.IRp1210Connection> ()
         .Include<Torronix.ApciPlus.GenericRp1210.GenericRp1210Carrier, IGenericRp1210Carrier> ()
         .Include<Torronix.ApciPlus.Vocom2Rp1210Client.VocomIIV3Rp1210Carrier, IVocomIIV3Rp1210Carrier> ();

      // The carrier wrapper keeps the library carrier and the mapper rather than copying its
      // members.
      CreateMap<Torronix.ApciPlus.GenericRp1210.GenericRp1210Carrier, IGenericRp1210Carrier, Domain.GenericRp1210Carrier> ()
        .ConvertUsing ((Torronix.ApciPlus.GenericRp1210.GenericRp1210Carrier src, Domain.GenericRp1210Carrier dest, ResolutionContext ctx) => new Domain.GenericRp1210Carrier (ctx.Mapper, src));

      CreateMap<Torronix.ApciPlus.Vocom2Rp1210Client.VocomIIV3Rp1210Carrier, IVocomIIV3Rp1210Carrier, Domain.VocomIIV3Rp1210Carrier> ()
        .ConvertUsing ((Torronix.ApciPlus.Vocom2Rp1210Client.VocomIIV3Rp1210Carrier src, Domain.VocomIIV3Rp1210Carrier dest, ResolutionContext ctx) => new Domain.VocomIIV3Rp1210Carrier (ctx.Mapper, src));

      _ = CreateMap<Torronix.ApciPlus.Communication.ICarrier, ICarrier> ()
         .Include<Torronix.ApciPlus.GenericRp1210.GenericRp1210Carrier, IGenericRp1210Carrier> ()
         .Include<Torronix.ApciPlus.Vocom2Rp1210Client.VocomIIV3Rp1210Carrier, IVocomIIV3Rp1210Carrier> ();

      CreateMap<Torronix.ApciPlus.GenericRp1210.Rp1210Info, IRp1210Info> ()
         .ConvertUsing (ConvertRp1210Info);

      _ = CreateMap<Torronix.ApciPlus.Communication.IConnectionInfo, IConnectionInfo> ()
         .Include<Torronix.ApciPlus.GenericRp1210.Rp1210Info, IRp1210Info> ();

      _ = CreateMap<Torronix.ApciPlus.Communication.ICommunicationSettings, Domain.ICommunicationSettings> ()
         .Include<Torronix.ApciPlus.Communication.Iso15765.Iso15765Settings, Iso15765Settings> ();

      _ = CreateMap<Torronix.ApciPlus.Communication.Iso15765.Iso15765Settings, Iso15765Settings> ()
         .ForMember (
            dest => dest.AdapterProtocol,
            opt => opt.MapFrom (src => src.AdapterProtocol)
         ) // This must explicitly been specified to avoid an exception of unmapped member.
         .ForMember (
            dest => dest.NetworkLayerSettings,
            opt => opt.MapFrom (src => src.NetworkLayerSettings)
         ) // This must explicitly been specified to avoid an exception of unmapped member.
         .ForMember (
            dest => dest.ApplicationLayerSettings,
            opt => opt.MapFrom (src => src.ApplicationLayerSettings)
         ); // This must explicitly been specified to avoid an exception of unmapped member.

      _ = CreateMap<Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Iso15765AddressConverter, IIso15765AddressConverter> ();

      _ = CreateMap<Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Iso15765NetworkLayerSettings, IIso15765NetworkLayerSettings> ();

      _ = CreateMap<Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.Iso15765ApplicationLayerSettings, IIso15765ApplicationLayerSettings> ();

      // Mapping IComponentCaption -> IComponentCaption
      _ = CreateMap<Torronix.ApciPlus.Architecture.IComponentCaption, Domain.IComponentCaption, ComponentCaption> ()
        .ForMember (
            dest => dest.Caption,
            opt => opt.MapFrom (src => src.Caption)
         ).ForMember (
            dest => dest.ModuleType,
            opt => opt.MapFrom (src => src.ModuleType)
         );

      CreateMap<Torronix.ApciPlus.Communication.IHardwareStatus, Domain.IHardwareStatus, HardwareStatus> ()
         .ConvertUsing (ConvertHardwareStatus);
   }

   /// <summary>
   /// Private, generic type converter method used to convert both <see cref="Torronix.ApciPlus.Communication.IHardwareStatus"/> and its derived object types.
   /// </summary>
   /// <param name="src"> The <see cref="Torronix.ApciPlus.Communication.IHardwareStatus"/> or its derived object to convert. </param>
   /// <param name="dest"> The <see cref="HardwareStatus"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="HardwareStatus"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   private HardwareStatus ConvertHardwareStatus (Torronix.ApciPlus.Communication.IHardwareStatus src, HardwareStatus dest, ResolutionContext ctx)
   {
      // Only RP1210 based statuses carry a hardware device; any other status type returns the
      // destination AutoMapper passed in unchanged, so the caller gets no populated
      // HardwareStatus.
      if (src is not Rp1210HardwareStatusBase statusBase)
      {
         return dest;
      }

      // A fresh instance replaces the passed destination, so any values already on that
      // destination are not kept.
      dest = new HardwareStatus ()
      {
         IsExternalDevice = statusBase.HardwareDevice.IsExternal,
         VBatStatus = (statusBase.HardwareDevice.Status >> VBatStatusBitPosition & 0x01) != 0,
      };

      return dest;
   }

   /// <summary>
   /// Private, generic type converter method used to convert both <see cref="Torronix.ApciPlus.Communication.IAdapterSettings"/> and its derived object types.
   /// </summary>
   /// <param name="src"> The <see cref="Torronix.ApciPlus.Communication.IAdapterSettings"/> or its derived object to convert. </param>
   /// <param name="dest"> The <see cref="IAdapterSettings"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="IAdapterSettings"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   private IAdapterSettings ConvertAdapterSettings (Torronix.ApciPlus.Communication.IAdapterSettings src, IAdapterSettings dest, ResolutionContext ctx)
   {
      if (src == null)
      {
         return dest;
      }

      IAdapterSettings result;

      switch (src)
      {
         // The case order matters when one settings type derives from another: the first matching
         // case wins, so a more specific type has to stay above its base.
         case Vocom2Rp1210ClienAdapterSettings vocom2Rp1210ClienAdapterSettings:
            {
               // Each case re-enters the mapper with the domain interface as target so that the
               // type specific map or converter registered in the constructor does the actual
               // work.
               result = ctx.Mapper.Map<IVocom2Rp1210ClientAdapterSettings> (vocom2Rp1210ClienAdapterSettings);
               break;
            }
         case GenericRp1210BAdapterSettings genericRp1210BAdapterSettings:
            {
               result = ctx.Mapper.Map<IGenericRP1210BAdapterSettings> (genericRp1210BAdapterSettings);
               break;
            }
         case GenericRP1210AAdapterSettings genericRP1210AAdapterSettings:
            {
               result = ctx.Mapper.Map<IGenericRP1210AAdapterSettings> (genericRP1210AAdapterSettings);
               break;
            }
         default:
            {
               // The NIC settings type is matched by its full type name string rather than by a
               // type pattern, so renaming or moving that type in the library sends it to the
               // exception branch below.
               if (src.GetType ().FullName == "Torronix.ApciPlus.DoIP.NicAdapterSettings")
               {
                  result = new Domain.NicAdapterSettings (src);
               }
               else
               {
                  // Any settings type not matched above stops the whole mapping with an exception
                  // rather than yielding a partial result.
                  throw new ArgumentOutOfRangeException (nameof (src), $"{src.GetType ().FullName} can NOT be constructed.");
               }

               break;
            }
      }

      return result;
   }

   /// <summary>
   /// Protected, virtual generic type converter method (only used in the manual mappings) used to convert <see cref="GenericRP1210AAdapterSettings"/> and its derived object types.
   /// </summary>
   /// <param name="src"> The <see cref="GenericRP1210AAdapterSettings"/> or its derived object to convert. </param>
   /// <param name="dest"> The <see cref="IAdapterSettings"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="IGenericRP1210AAdapterSettings"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   protected virtual IGenericRP1210AAdapterSettings ConvertGenericRp1210AAdapterSettings (GenericRP1210AAdapterSettings src, IGenericRP1210AAdapterSettings dest, ResolutionContext ctx)
   {
      if (src == null)
      {
         return dest;
      }

      // A non-null source always throws here, so mapping a real RP1210A settings object only
      // succeeds if a derived profile overrides this method.
      throw new ArgumentOutOfRangeException (nameof (src), $"{src.GetType ().FullName} can NOT be constructed.");
   }

   /// <summary>
   /// Protected, virtual generic type converter method (only used in the manual mappings) used to convert <see cref="GenericRp1210BAdapterSettings"/> and its derived object types.
   /// </summary>
   /// <param name="src"> The <see cref="GenericRp1210BAdapterSettings"/> or its derived object to convert. </param>
   /// <param name="dest"> The <see cref="IAdapterSettings"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="IGenericRP1210BAdapterSettings"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   protected virtual IGenericRP1210BAdapterSettings ConvertGenericRp1210BAdapterSettings (GenericRp1210BAdapterSettings src, IGenericRP1210BAdapterSettings dest, ResolutionContext ctx)
   {
      if (src == null)
      {
         return dest;
      }

      // A non-null source always throws here, so mapping a real RP1210B settings object only
      // succeeds if a derived profile overrides this method.
      throw new ArgumentOutOfRangeException (nameof (src), $"{src.GetType ().FullName} can NOT be constructed.");
   }

   /// <summary>
   /// Protected, virtual generic type converter method (only used in the manual mappings) used to convert <see cref="GenericRP1210AAdapterSettings"/> and its derived object types.
   /// </summary>
   /// <param name="src"> The <see cref="GenericRP1210AAdapterSettings"/> or its derived object to convert. </param>
   /// <param name="dest"> The <see cref="IAdapterSettings"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="IGenericRP1210AAdapterSettings"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   protected virtual IGenericRP1210AAdapterSettings ConvertGenericRP1210AAdapterSettings (GenericRP1210AAdapterSettings src, IGenericRP1210AAdapterSettings dest, ResolutionContext ctx)
   {
      if (src == null)
      {
         return dest;
      }

      // A non-null source always throws here as well.
      throw new ArgumentOutOfRangeException (nameof (src), $"{src.GetType ().FullName} can NOT be constructed.");
   }

   /// <summary>
   /// Private, generic type converter method used to convert both <see cref="Torronix.ApciPlus.Communication.IConnectionSettings"/> and its derived object types.
   /// </summary>
   /// <param name="src"> The <see cref="Torronix.ApciPlus.Communication.IConnectionSettings"/> or its derived object to convert. </param>
   /// <param name="dest"> The <see cref="IConnectionSettings"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="IConnectionSettings"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   private static IConnectionSettings ConvertConnectionSettings (Torronix.ApciPlus.Communication.IConnectionSettings src, IConnectionSettings dest, ResolutionContext ctx)
   {
      if (src == null)
      {
         return dest;
      }

      // Adapter and communication settings are mapped through the mapper so that their own
      // converters pick the matching domain type; an adapter settings type with no case in
      // ConvertAdapterSettings makes this call throw.
      IAdapterSettings adapterSettings = ctx.Mapper.Map<IAdapterSettings> (src.AdapterSettings);
      ICommunicationSettings communicationSettings = ctx.Mapper.Map<ICommunicationSettings> (src.CommunicationSettings);
      return new Domain.ConnectionSettings (adapterSettings, communicationSettings);
   }

   /// <summary>
   /// Private, generic type converter method used to convert both <see cref="IConnectionInfo"/> and its derived object types.
   /// </summary>
   /// <param name="src"> The <see cref="IConnectionInfo"/> or its derived object to convert. </param>
   /// <param name="dest"> The <see cref="IConnectionInfo"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="IConnectionInfo"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   private IRp1210Info ConvertRp1210Info (Torronix.ApciPlus.GenericRp1210.Rp1210Info src, IRp1210Info dest, ResolutionContext ctx)
   {
      if (src == null)
      {
         return dest;
      }

      // Connection and Carrier go back through the mapper, so each gets its wrapper type. A null
      // connection or carrier comes through as null unless the mapper is configured otherwise.
      return new Domain.Rp1210Info
      {
         IsConnected = src.IsConnected,
         Description = src.Description,
         Connection = ctx.Mapper.Map<IConnection> (src.Connection),
         Carrier = ctx.Mapper.Map<ICarrier> (src.Carrier),
      };
   }

   /// <summary>
   /// Private, type converter method used to convert both <see cref="Torronix.ApciPlus.Architecture.Commands.IArchitectureResults"/> to a Open collection of <see cref="IProtocol"/> type.
   /// </summary>
   /// <param name="src"> The <see cref="Torronix.ApciPlus.Architecture.Commands.IArchitectureResults"/> to convert. </param>
   /// <param name="dest"> The <see cref="Torronix.ApciPlus.Architecture.Commands.IArchitectureResults"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="IEnumerable{T}"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   private static IReadOnlyList<IProtocol> ConvertProtocolListFromArchitectureResults (Torronix.ApciPlus.Architecture.Commands.IArchitectureResults src, IReadOnlyList<IProtocol> dest, ResolutionContext ctx)
   {
      if (src == null)
      {
         return dest;
      }

      // When no architecture was found the destination is returned as passed, which may be null
      // rather than an empty list.
      if (!src.FoundAnyArchitecture)
      {
         return dest;
      }

      // Protocols are collected in a fixed order: ISO 15765, then J1587, then J1939, then ISO
      // 13400. Consumers that index the list depend on this order.
      List<IProtocol> protocols = [];
      // Null and empty result sets are both skipped, so a protocol family that was not detected
      // adds nothing.
      if (src.Iso15765Results != null && src.Iso15765Results.Any ())
      {
         List<IIso15765Protocol> iso15765Results = ctx.Mapper.Map<List<IIso15765Protocol>> (src.Iso15765Results);
         protocols.AddRange (iso15765Results);
      }

      if (src.J1587Results != null && src.J1587Results.Any ())
      {
         List<ISaeJ1587Protocol> j1587Results = ctx.Mapper.Map<List<ISaeJ1587Protocol>> (src.J1587Results);
         protocols.AddRange (j1587Results);
      }

      if (src.J1939Results != null && src.J1939Results.Any ())
      {
         List<ISaeJ1939Protocol> j1939Results = ctx.Mapper.Map<List<ISaeJ1939Protocol>> (src.J1939Results);
         protocols.AddRange (j1939Results);
      }

      // ISO 13400 is a single result rather than a collection, so at most one such protocol is
      // appended.
      if (src.Iso13400Result != null)
      {
         IIso13400Protocol doIpResult = ctx.Mapper.Map<IIso13400Protocol> (src.Iso13400Result);
         protocols.Add (doIpResult);
      }

      return protocols;
   }

   /// <summary>
   /// Private, generic type converter method used to convert both <see cref="Torronix.ApciPlus.Communication.IAdapter"/> and its derived object types.
   /// </summary>
   /// <param name="src"> The <see cref="Torronix.ApciPlus.Communication.IAdapter"/> or its derived object to convert. </param>
   /// <param name="dest"> The <see cref="IAdapter"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="IAdapter"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   protected virtual IAdapter ConvertAdapter (Torronix.ApciPlus.Communication.IAdapter src, IAdapter dest, ResolutionContext ctx)
   {
      if (src == null)
      {
         return dest;
      }

      IAdapter result;

      switch (src)
      {
         case Vocom2V3 vocom2V3:
            {
               result = ctx.Mapper.Map<IVocom2V3> (vocom2V3);
               break;
            }
         default:
            {
               // Only Vocom2V3 adapters are supported; every other adapter type stops the mapping
               // with an exception.
               throw new ArgumentOutOfRangeException (nameof (src), $"{src.GetType ().FullName} can NOT be converted.");
            }
      }

      return result;
   }

   /// <summary>
   /// Private, generic type converter method used to convert both <see cref="Vocom2V3"/> and its derived object types.
   /// </summary>
   /// <param name="src"> The <see cref="Vocom2V3"/> or its derived object to convert. </param>
   /// <param name="dest"> The <see cref="IVocom2V3"/> instance to used in the conversion. </param>
   /// <param name="ctx"> Any additional conversion context. </param>
   /// <returns> Converted <see cref="IVocom2V3"/> object populated with data elements from the <paramref name="src"/> object. </returns>
   private IVocom2V3 ConvertVocom2V3 (Torronix.ApciPlus.Vocom2Rp1210Client.Vocom2V3 src, IVocom2V3 dest, ResolutionContext ctx)
   {
      if (src == null)
      {
         return dest;
      }

      // The adapter settings are taken for the first protocol of the adapter, so an adapter with
      // an empty protocol list throws here. The `as` cast yields null for any other settings type,
      // and the next line then throws on the member access.
      Torronix.ApciPlus.Vocom2Rp1210Client.Vocom2Rp1210ClienAdapterSettings vocom2Rp1210ClienAdapterSettings = src.GetDefaultAdapterSettings (src.Protocols[0]) as Vocom2Rp1210ClienAdapterSettings;
      // The IP address is handed to the factory as its string form together with the SSL flag;
      // name and description are passed straight through.
      return domainFactory.CreateVocom2V3 (src.Name, src.Description, vocom2Rp1210ClienAdapterSettings.IpAddress.ToString (), vocom2Rp1210ClienAdapterSettings.UseSsl);
   }
}
