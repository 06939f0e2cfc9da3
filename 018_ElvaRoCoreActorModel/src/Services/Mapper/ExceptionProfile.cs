/*
 * AutoMapper profile that turns arbitrary exceptions into the core exception hierarchy and into
 * result objects carrying an Error. A static scan of the ProdComException assembly builds a lookup
 * from a specific exception type to the subclass constructor that wraps it. The two base
 * conversions use that lookup, filling constructor arguments from the source exception and the
 * injected mapper service, and fall back to a plain ProdComException. Result maps depend on the
 * ExceptionBase map to fill Error, while the parameter maps rebuild exceptions from a message or a
 * mapped parameter id.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.SharedKernel.Exceptions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal class ExceptionProfile : Profile {
  #region Constructors

  /// <summary>
  /// Runs once per process, so the lookup is shared by every profile instance.
  /// </summary>
  static ExceptionProfile() {
    Type exceptionBaseType = typeof(ProdComException);

    // For each ProdComException-assignable type, only the first constructor with an
    // exception-typed parameter counts, and that type is skipped when the parameter is plain
    // Exception. For example, a constructor (TimeoutException inner, IMapperService s) keys
    // TimeoutException to it. If two types target the same exception type, ToDictionary throws and
    // type initialization fails.
    exceptionConstructors = exceptionBaseType.Assembly
      .GetTypes()
      .Where(t => exceptionBaseType.IsAssignableFrom(t))
      .ToList()
      .Select(t => new {
        type = t,
        constructor = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(c => new {
          ConstructorInfo = c,
          parameters = c.GetParameters().ToList(),
        })
        .Where(a => a.parameters.Count > 0)
        .Select(a => new {
          candidate = a,
          exceptionParam = a.parameters.FirstOrDefault(p => typeof(Exception).IsAssignableFrom(p.ParameterType)),
        })
        .Where(a => a.exceptionParam != null)
        .Select(a => new {
          a.candidate.ConstructorInfo,
          ExceptionType = a.exceptionParam!.ParameterType
        })
        .FirstOrDefault(),
      })
      .Where(a => a.constructor != null && a.constructor.ExceptionType != typeof(Exception))
      .Select(a => KeyValuePair.Create(a.constructor!.ExceptionType, a.constructor.ConstructorInfo))
      .ToList()
      .ToDictionary();
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="ExceptionProfile"/> class.
  /// </summary>
  public ExceptionProfile(IMapperService mapperService) {
    // Kept for GetConstructorParameters, which passes it to scanned constructors that ask for an
    // IMapperService.
    ArgumentNullException.ThrowIfNull(mapperService);
    this.mapperService = mapperService;

    CreateMap<Exception, ExceptionBase>().ConvertUsing(ConvertToExceptionBase);

    CreateMap<Exception, ProdComException>().ConvertUsing(ConvertToProdComException);

    // Each result map builds an empty result through ConvertException, which fills Error via the
    // ExceptionBase map above.
    this.CreateMap<Exception, IConnectResult, ConnectResult>()
      .ConvertUsing(ConvertException<ConnectResult>);

    this.CreateMap<Exception, IListNodesResult, ListNodesResult>()
      .ConvertUsing(ConvertException<ListNodesResult>);

    this.CreateMap<Exception, IListParametersResult, ListParametersResult>()
      .ConvertUsing(ConvertException<ListParametersResult>);

    this.CreateMap<Exception, IFaultResult, FaultResult>()
      .ConvertUsing(ConvertException<FaultResult>);

    this.CreateMap<Exception, IExecuteRoutineResult, ExecuteRoutineResult>()
      .ConvertUsing(ConvertException<ExecuteRoutineResult>);

    this.CreateMap<Exception, IWriteParametersResult, WriteParametersResult>()
      .ConvertUsing(ConvertException<WriteParametersResult>);

    this.CreateMap<Exception, IControlParametersResult, ControlParametersResult>()
      .ConvertUsing(ConvertException<ControlParametersResult>);

    this.CreateMap<Exception, IMonitorParametersResult, MonitorParametersResult>()
      .ConvertUsing(ConvertException<MonitorParametersResult>);


    // The message comes from two levels down the inner exception chain, so it is null when either
    // level is missing.
    CreateMap<ParameterException, NotAbleToWriteParameterException>()
      .ConvertUsing(ConvertToNotAbleToWriteParameterException);

    this.CreateMap<ParameterNoWriteAccessException, ProdComException, NotAbleToWriteParameterException>()
      .ConvertUsing(ConvertParameterNoWriteAccessException);

    this.CreateMap<ElvaRo.ApciPlusWrapper.Exceptions.ParameterSetValueException, ProdComException, ElvaRo.Core.Exceptions.ParameterSetValueException>()
      .ConvertUsing(ConvertParameterSetValueException);

    this.CreateMap<ParameterUpdateMissingParameterMetadataException, ProdComException, MissingParameterException>()
      .ConvertUsing(ConvertParameterMetadataNotFoundException);
      
    // Has no converter, so AutoMapper's default member mapping applies.
    CreateMap<Torronix.ApciPlus.Error.FingerprintMissingException, ElvaRo.Core.Exceptions.FingerprintMissingException>();
  }

  private static NotAbleToWriteParameterException ConvertToNotAbleToWriteParameterException(ParameterException? src,
    NotAbleToWriteParameterException dest,
    ResolutionContext ctx) {
    if(src == null) {
      return dest;
    }
    return new NotAbleToWriteParameterException( src.InnerException?.InnerException?.Message);
  }

  private static NotAbleToWriteParameterException ConvertParameterNoWriteAccessException(
    ParameterNoWriteAccessException? src,
    NotAbleToWriteParameterException dest,
    ResolutionContext ctx) {
    if(src == null) {
      return dest;
    }

    return new NotAbleToWriteParameterException(src.Message);
  }

  private static ElvaRo.Core.Exceptions.ParameterSetValueException ConvertParameterSetValueException(ElvaRo.ApciPlusWrapper.Exceptions.ParameterSetValueException? src,
    ElvaRo.Core.Exceptions.ParameterSetValueException dest,
    ResolutionContext ctx) {
    if(src == null) {
      return dest;
    }

    return new ElvaRo.Core.Exceptions.ParameterSetValueException(src.Message);
  }

  private static MissingParameterException ConvertParameterMetadataNotFoundException(
    ParameterUpdateMissingParameterMetadataException? src,
    MissingParameterException dest, ResolutionContext ctx) {
    if(src == null) {
      return dest;
    }

    // Relies on a map from the source ParameterId to IParameterId registered elsewhere in the
    // mapper configuration.
    return new MissingParameterException(ctx.Mapper.Map<IParameterId>(src.ParameterId));
  }


  /// <summary>
  /// Activator needs a public parameterless constructor on TResult. The dynamic assignment resolves
  /// Error only at run time, so a type without a writable Error fails at run time. The dest
  /// argument is ignored.
  /// </summary>
  private static TResult? ConvertException<TResult>(Exception? src, TResult? dest, ResolutionContext ctx) {
    object? result = Activator.CreateInstance(typeof(TResult));
    if(result == null) {
      return default;
    }

    ((dynamic)result).Error = ctx.Mapper.Map<ExceptionBase>(src);
    return (TResult)result;
  }

  private ExceptionBase? ConvertToExceptionBase(Exception? src, ExceptionBase? dest, ResolutionContext ctx) {
    if(src == null) {
      return dest;
    }

    // Exceptions already in the hierarchy are returned as they are rather than wrapped again.
    if(src is ProdComException pce) {
      return pce;
    }

    // Returned unchanged like ProdComException, unlike in ConvertToProdComException, where it
    // would be looked up or wrapped.
    if(src is ApciPlusWrapperException ape) {
      return ape;
    }

    // The lookup matches the exact runtime type only, so a subclass of a keyed exception type
    // falls back to the generic wrapper.
    if(!exceptionConstructors.ContainsKey(src.GetType())) {
      return new ProdComException(src);
    }

    ConstructorInfo exceptionConstructorInfo = exceptionConstructors[src.GetType()];
    object[] param = this.GetConstructorParameters(exceptionConstructorInfo, src);

    return (ProdComException)exceptionConstructorInfo.Invoke(param);
  }

  /// <summary>
  /// Same steps as ConvertToExceptionBase, without the ApciPlusWrapperException shortcut.
  /// </summary>
  private ProdComException? ConvertToProdComException(Exception? src,
    ProdComException? dest,
    ResolutionContext ctx) {
    if(src == null) {
      return dest;
    }

    if(src is ProdComException pce) {
      return pce;
    }

    if(!exceptionConstructors.ContainsKey(src.GetType())) {
      return new ProdComException(src);
    }

    ConstructorInfo exceptionConstructorInfo = exceptionConstructors[src.GetType()];
    object[] param = this.GetConstructorParameters(exceptionConstructorInfo, src);

    return (ProdComException)exceptionConstructorInfo.Invoke(param);
  }

  /// <summary>
  /// Arguments are matched by parameter type, not position. Every exception-typed parameter gets
  /// the same source exception, and any other parameter type is left null.
  /// </summary>
  private object[] GetConstructorParameters(ConstructorInfo constructorInfo, Exception exception) {
    List<ParameterInfo> parameterInfos = constructorInfo.GetParameters().ToList();
    object?[] param = new object[parameterInfos.Count];
    for(int index = 0; index < parameterInfos.Count; index++) {
      if(typeof(Exception).IsAssignableFrom(parameterInfos[index].ParameterType)) {
        param[index] = exception;
      } else if(typeof(IMapperService).IsAssignableFrom(parameterInfos[index].ParameterType)) {
        param[index] = this.mapperService;
      }
    }

    return param!;
  }
  #endregion Constructors

  #region Fields
  /// <summary>
  /// Maps the exact exception type to the wrapping constructor. It is filled by the static
  /// constructor and only read afterwards.
  /// </summary>
  private static readonly IDictionary<Type, ConstructorInfo> exceptionConstructors;
  private readonly IMapperService mapperService;
  #endregion Fields
}
