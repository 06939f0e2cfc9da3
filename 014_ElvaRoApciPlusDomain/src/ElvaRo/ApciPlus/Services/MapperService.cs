/*
 * Builds one AutoMapper configuration from ModelsToApciPlusProfile, checks it when constructed,
 * and forwards every mapping call to the mapper created from it.
 */
using AutoMapper;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Services
{
    internal class MapperService : IMapperService
    {
        private readonly IConfigurationProvider configurationProvider;
        private readonly IMapper mapper;

        public MapperService()
        {
            // Each new instance rebuilds and validates the whole configuration, so an unmapped
            // destination member in the profile makes the constructor throw.
            configurationProvider = new MapperConfiguration(
                cfg =>
                {
                    // https://riptutorial.com/c-sharp/example/11325/automapper---creating-or-using-a-mappingprofile
                    cfg.AddProfile<ModelsToApciPlusProfile>();
                });
            mapper = configurationProvider.CreateMapper();

            // AssertConfigurationIsValid verifies that you do not have any unmapped destination members.
            mapper.ConfigurationProvider.AssertConfigurationIsValid();

        }

        /// <summary>
        /// Repeats the constructor's check against the stored configuration on demand.
        /// </summary>
        public void AssertConfigurationIsValid()
        {
            // AssertConfigurationIsValid verifies that you do not have any unmapped destination members.
            configurationProvider.AssertConfigurationIsValid();
        }

        public TDestination Map<TDestination>(object source)
        {
            return mapper.Map<TDestination>(source);
        }

        /// <summary>
        /// The source reaches AutoMapper as an object, so the map is picked by its runtime type;
        /// TSource only types the argument.
        /// </summary>
        public TDestination Map<TSource, TDestination>(TSource source)
        {
            return mapper.Map<TDestination>(source);
        }
    }
}
