/*
 * Converts exceptions of any type into the wrapper's ApciPlusWrapperException hierarchy and places
 * the result in the Error property of each response type. A static constructor scans the wrapper
 * exception assembly once and builds a table from an exception type to the wrapper constructor
 * that accepts it. Every response map hands its source to the central
 * Exception-to-ApciPlusWrapperException map, so all of them share one set of conversion rules. The
 * injected mapper service is passed on to wrapper constructors that ask for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Error;
using ParameterBindingMissingException = Torronix.ApciPlus.Error.ParameterBindingMissingException;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper
{
    internal class ExceptionProfile : Profile
    {
        /// <summary>
        /// Key is the exception parameter type of a wrapper constructor, and the value is that
        /// constructor; the table is filled once in the static constructor and only read
        /// afterwards.
        /// </summary>
        private static readonly IDictionary<Type, ConstructorInfo> exceptionConstructors;
        private readonly IMapperService mapperService;

        static ExceptionProfile()
        {
            var exceptionBaseType = typeof(ApciPlusWrapperException);
            // For each type assignable to ApciPlusWrapperException, including the base itself, the
            // scan takes the first public or non-public instance constructor that has a parameter
            // assignable to Exception, and uses that parameter's type as the key. ToDictionary
            // throws on a duplicate key, which surfaces as a TypeInitializationException, so each
            // exception type can be claimed by only one wrapper type.
            exceptionConstructors = exceptionBaseType.Assembly
                .GetTypes()
                .Where(t => exceptionBaseType.IsAssignableFrom(t))
                .ToList()
                .Select(t => new
                {
                    Type = t,
                    Constructor = t.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                        .Select(c => new { c, parameters = c.GetParameters().ToList() })
                        .Where(a => a.parameters.Any())
                        .Select(a => new
                        {
                            a.c,
                            exceptionParam = a.parameters.FirstOrDefault(p => typeof(Exception).IsAssignableFrom(p.ParameterType))
                        })
                        .Where(a => a.exceptionParam != null)
                        .Select(a => new
                        {
                            ConstructorInfo = a.c,
                            ExceptionType = a.exceptionParam.ParameterType
                        })
                        .FirstOrDefault()
                })
                .Where(a => a.Constructor != null && a.Constructor.ExceptionType != typeof(Exception))
                .Select(a => KeyValuePair.Create(a.Constructor.ExceptionType, a.Constructor.ConstructorInfo))
                .ToList()
                .ToDictionary();
        }

        public ExceptionProfile(IMapperService mapperService)
        {
            ArgumentNullException.ThrowIfNull(mapperService);
            this.mapperService = mapperService;

            // Central conversion; every response map below reaches it through
            // ctx.Mapper.Map<ApciPlusWrapperException>.
            CreateMap<Exception, ApciPlusWrapperException>()
                .ConvertUsing(ConvertToApciPlusWrapperException);

            // Library parameter exceptions get their own map so that they become the wrapper
            // ParameterException, built with the mapper service.
            CreateMap<Torronix.ApciPlus.Error.ParameterException, Exceptions.ParameterException>()
                .ConvertUsing(ConvertParameterException);

            // Each response map ignores the existing destination and returns a new response whose
            // only set member is Error, converted by the central map.
            this.CreateMap<Exception, ITea2ParameterResponse, Tea2ParameterResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2ParameterResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2FaultResponse, Tea2FaultResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2FaultResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2PlusFaultResponse, Tea2PlusFaultResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2PlusFaultResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2VehicleFaultResponse, Tea2VehicleFaultResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2VehicleFaultResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2PlusVehicleFaultResponse, Tea2PlusVehicleFaultResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2PlusVehicleFaultResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2NodeResponse, Tea2NodeResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2NodeResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2PlusNodeResponse, Tea2PlusNodeResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2PlusNodeResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2PlusResetNodeResponse, Tea2PlusResetNodeResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2PlusResetNodeResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2ParameterUpdateResponse, Tea2ParameterUpdateResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2ParameterUpdateResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2PlusParameterUpdateResponse, Tea2PlusParameterUpdateResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2PlusParameterUpdateResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2OnVehicleTestResponse, Tea2OnVehicleTestResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2OnVehicleTestResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2PlusParameterMonitoringResponse, Tea2PlusParameterMonitoringResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2PlusParameterMonitoringResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2ParameterMonitoringResponse, Tea2ParameterMonitoringResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2ParameterMonitoringResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            this.CreateMap<Exception, ITea2PlusSoftwareDownloadResponse, Tea2PlusSoftwareDownloadResponse>()
                .ConvertUsing((src, dest, ctx) => new Tea2PlusSoftwareDownloadResponse
                {
                    Error = ctx.Mapper.Map<ApciPlusWrapperException>(src)
                });

            // Only the parameter code is carried over, wrapped in a new Tea2PlusParameterId.
            CreateMap<ParameterBindingMissingException, ParameterUpdateMissingParameterMetadataException>()
                .ConvertUsing((src, dest, ctx) => new ParameterUpdateMissingParameterMetadataException(
                    new Tea2PlusParameterId { Code = src.ParameterCode }
                ));
        }
        
        private ElvaRo.ApciPlusWrapper.Exceptions.ParameterException ConvertParameterException(Torronix.ApciPlus.Error.ParameterException src, Exceptions.ParameterException dest, ResolutionContext ctx)
        {
            // A null source returns the destination unchanged, which may itself be null.
            if (src == null)
                return dest;
            return new ElvaRo.ApciPlusWrapper.Exceptions.ParameterException(src, mapperService);
        }

        /// <summary>
        /// The checks run in a fixed order: a wrapper exception is returned as is, so it is never
        /// wrapped twice; a library parameter exception goes to its dedicated map; the table is
        /// consulted next; anything else becomes a generic ApciPlusWrapperException.
        /// </summary>
        private ApciPlusWrapperException ConvertToApciPlusWrapperException(Exception src, ApciPlusWrapperException dest, ResolutionContext ctx)
        {
            if (src == null)
                return dest;

            if (src is ApciPlusWrapperException wrapper)
                return wrapper;
            if (src is Torronix.ApciPlus.Error.ParameterException parEx)
                return ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Exceptions.ParameterException>(parEx);

            // The lookup uses the exact runtime type, so a subclass of a mapped exception type
            // does not match its parent's entry and falls through to the generic wrapper.
            if (!exceptionConstructors.ContainsKey(src.GetType()))
                return new ApciPlusWrapperException(src);

            // For example, if the scan found a wrapper whose constructor takes a TimeoutException,
            // a thrown TimeoutException is passed to that constructor, while an ArgumentException
            // with no entry becomes new ApciPlusWrapperException(src).
            var ctor = exceptionConstructors[src.GetType()];
            var parameters = GetConstructorParameters(ctor, src);
            return (ApciPlusWrapperException)ctor.Invoke(parameters);
        }

        /// <summary>
        /// Builds the argument array by parameter type: every Exception-typed parameter receives
        /// the source exception, every IMapperService parameter receives the stored service, and
        /// any other parameter stays null.
        /// </summary>
        private object[] GetConstructorParameters(ConstructorInfo constructorInfo, Exception exception)
        {
            var parameters = constructorInfo.GetParameters().ToList();
            // For a constructor (string message, TimeoutException inner, IMapperService mapper),
            // the array is [null, src, mapperService].
            var result = new object[parameters.Count];

            for (int i = 0; i < parameters.Count; i++)
            {
                // The Exception test runs before the IMapperService test, so a parameter that
                // matches both receives the exception.
                if (typeof(Exception).IsAssignableFrom(parameters[i].ParameterType))
                    result[i] = exception;
                else if (typeof(IMapperService).IsAssignableFrom(parameters[i].ParameterType))
                    result[i] = mapperService;
            }
            return result;
        }
    }
}
