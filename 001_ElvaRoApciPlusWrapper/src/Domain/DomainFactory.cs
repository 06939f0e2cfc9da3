/*
 * Creates Vocom2V3 instances, handing each one the shared mapper service and logger together with
 * the per-device arguments.
 */
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Serilog;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    internal class DomainFactory : IDomainFactory
    {
        protected IMapperService MapperService { get; private set; }
        protected ILogger Logger { get; set; }

        /// <summary>
        /// The keyed attribute makes dependency injection supply the logger registered as
        /// "apciInfo"; neither argument is null-checked.
        /// </summary>
        public DomainFactory(IMapperService mapperService, [FromKeyedServices("apciInfo")] ILogger logger)
        {
            MapperService = mapperService;
            Logger = logger;
        }

        public IVocom2V3 CreateVocom2V3(string name, string description, string ipAddress, bool useSsl)
        {
            return new Vocom2V3(MapperService, Logger, name, description, ipAddress, useSsl);
        }
    }
}
