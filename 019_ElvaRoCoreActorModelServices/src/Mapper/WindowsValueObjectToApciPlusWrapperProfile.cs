/*
 * Overrides the base mapping for generic RP1210 adapters so the wrapper adapter is built by the
 * Windows domain factory. The factory receives the source's adapter name, description, device id,
 * RP1210 name and DLL path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210;
using AutoMapper;

namespace ElvaRo.Core.ActorModel.Services.Mapper
{
    internal class WindowsValueObjectToApciPlusWrapperProfile : ValueObjectToApciPlusWrapperProfile
    {
        /// <summary>
        /// The same factory is also handed to the base profile.
        /// </summary>
        private readonly IWindowsDomainFactory domainFactory;

        public WindowsValueObjectToApciPlusWrapperProfile(IWindowsDomainFactory domainFactory) : base(domainFactory)
        {
            ArgumentNullException.ThrowIfNull(domainFactory, nameof(domainFactory));
            this.domainFactory = domainFactory;
        }

        /// <inheritdoc />
        protected override ElvaRo.ApciPlusWrapper.Domain.IGenericRp1210Adapter? ConvertGenericRp1210(
            ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter? src,
            ElvaRo.ApciPlusWrapper.Domain.IGenericRp1210Adapter? dest,
            ResolutionContext ctx
        )
        {
            // A null source maps to null without calling the factory. The dest argument is not
            // used, so each call creates a new adapter.
            if (src is null) return null;
            return domainFactory.CreateGenericRp1210Adapter(
                src.AdapterName,
                src.Description,
                src.DeviceId,
                src.Rp1210Name,
                src.DllPath
            );
        }
    }
}
