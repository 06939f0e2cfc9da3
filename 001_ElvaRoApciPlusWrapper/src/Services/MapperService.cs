/*
 * Builds one AutoMapper configuration from the profiles that translate between APCI+ library types
 * and domain types in both directions, and exposes mapping through it. DomainFactory and
 * ExceptionProfile receive this instance, so the maps they define can call back into this service.
 * AssertConfigurationIsValid lets callers check every map at once.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Constants;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.ApciPlusWrapper.Services.Mapper;
using ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;
using Serilog;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlusWrapper.Services
{
    internal class MapperService : IMapperService
    {
        private readonly IConfigurationProvider configurationProvider;
        private readonly AutoMapper.IMapper mapper;

        public MapperService
        (
            [FromKeyedServices("apciInfo")] ILogger logger
        )
        {
            // this is passed before mapper is assigned, so the factory and ExceptionProfile must
            // not call Map until the constructor has finished.
            DomainFactory domainFactory = new(this, logger);
            configurationProvider = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile(new ArchitectureProfile(domainFactory));
                cfg.AddProfile<BroadcastControlProfile>();
                cfg.AddProfile<FaultProfile>();
                cfg.AddProfile<FingerprintProfile>();                
                cfg.AddProfile<NodeProfile>();
                cfg.AddProfile<ParameterProfile>();
                cfg.AddProfile<SecurityProfile>();
                cfg.AddProfile<SoftwareDownloadProfile>();
                cfg.AddProfile<ValueRecordProfile>();
                cfg.AddProfile<OnVehicleTestProfile>();
                cfg.AddProfile<VceProfile>();
                cfg.AddProfile<VehicleProfile>();
                cfg.AddProfile<FileTransferProfile>();
                cfg.AddProfile<DomainToApciPlusProfile>();
                cfg.AddProfile(new ExceptionProfile(this));
            });

            mapper = configurationProvider.CreateMapper();
        }

        /// <summary>
        /// Throws AutoMapper's configuration exception when a destination member lacks a mapping,
        /// then runs the same-name property check on the built mapper.
        /// </summary>
        public void AssertConfigurationIsValid()
        {
            configurationProvider.AssertConfigurationIsValid();
            mapper.CheckAutomaticMapsForPropertiesWithSameName();
        }

        /// <summary>
        /// The source type is taken from the runtime object.
        /// </summary>
        public TDestination Map<TDestination>(object source) => mapper.Map<TDestination>(source);                    

        /// <summary>
        /// TSource only fixes the compile-time type; the call goes to the object overload, so the
        /// runtime type still picks the map.
        /// </summary>
        public TDestination Map<TSource, TDestination>(TSource source) => mapper.Map<TDestination>(source);

        /// <summary>
        /// Builds one TDestination from both sources through MergeInto.
        /// </summary>
        public TDestination Map<TSource1, TSource2, TDestination>(TSource1 source1, TSource2 source2) => mapper.MergeInto<TSource1, TSource2, TDestination>(source1, source2);
    }
}
