/*
 * Builds a single AutoMapper configuration from a fixed set of profiles and exposes the mapper
 * created from it through IMapperService. The Windows RP1210 profile receives the domain factory,
 * and the exception profile receives this service itself. The Map overloads forward to that
 * mapper, and the params overload merges several sources into one destination.
 */
using System;
using AutoMapper;
using AutoMapper.Internal;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Services.Mapper;

namespace ElvaRo.Core.ActorModel.Services
{
    internal class WindowsMapperService : IMapperService
    {
        private readonly IConfigurationProvider configurationProvider;
        private readonly AutoMapper.IMapper mapper;

        public WindowsMapperService(IWindowsDomainFactory domainFactory)
        {
            ArgumentNullException.ThrowIfNull(domainFactory, nameof(domainFactory));
            // The profiles are registered once here. The configuration and mapper are then reused
            // for every call.
            configurationProvider = new MapperConfiguration(
                cfg =>
                {
                    cfg.AddProfile<ApciPlusWrapperToValueObjectProfile>();
                    cfg.AddProfile<ValueObjectToProdComOnlineProfile>();
                    cfg.AddProfile<SovdToValueObjectProfile>();
                    cfg.AddProfile<ProdComOnlineToApciPlusWrapperProfile>();
                    cfg.AddProfile<ApciPlusWrapperToProdComOnlineProfile>();
                    // These two profiles take constructor arguments, so instances are added
                    // instead of type parameters.
                    cfg.AddProfile(new WindowsValueObjectToApciPlusWrapperProfile(domainFactory));
                    cfg.AddProfile<FilterExpressionWrapperProfile>();
                    // Passing this gives the profile the service itself, whose mapper field is
                    // assigned only after the configuration below is built.
                    cfg.AddProfile(new ExceptionProfile(this));
                    cfg.AddProfile<SovdExceptionsProfile>();
                }
            );
            mapper = configurationProvider.CreateMapper();
        }

        /// <inheritdoc />
        public void AssertConfigurationIsValid()
        {
            // Validates every registered map first, then runs the AutoMapper.Internal check on
            // automatic maps for properties with the same name.
            configurationProvider.AssertConfigurationIsValid();
            mapper.CheckAutomaticMapsForPropertiesWithSameName();
        }

        /// <inheritdoc />
        public TDestination Map<TDestination>(object source) => mapper.Map<TDestination>(source);

        /// <inheritdoc />
        public TDestination Map<TSource, TDestination>(TSource source) => mapper.Map<TSource, TDestination>(source);

        /// <inheritdoc />
        public TDestination Map<TDestination>(params object[] sources) => mapper.MergeInto<TDestination>(sources);
    }
}
