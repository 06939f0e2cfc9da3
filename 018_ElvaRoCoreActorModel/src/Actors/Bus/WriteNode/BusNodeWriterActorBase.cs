/*
 * Base for bus node writer actors. The constructor rejects null dependencies, exposes five of them
 * to subclasses as properties, and keeps the file service private. It then starts the actor in the
 * Idle behavior, which subclasses override to register their handlers. Subclasses resolve content
 * references to streams through GetStreamReferences.
 */
using System.IO;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteNode;

internal abstract class BusNodeWriterActorBase : ProdComActorBase
{
    private readonly IFidoService fidoService;

    protected BusNodeWriterActorBase(
        IApciPlusService apciPlusService,
        IMapperService mapperService,
        ILogService logService,
        ISerializer serializer,
        IDataSourceFactory dataSourceFactory,
        IFidoService fidoService)
    {
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(serializer);
        ArgumentNullException.ThrowIfNull(dataSourceFactory);
        ArgumentNullException.ThrowIfNull(fidoService);

        ApciPlusService = apciPlusService;
        MapperService = mapperService;
        LogService = logService;
        Serializer = serializer;
        DataSourceFactory = dataSourceFactory;
        this.fidoService = fidoService;

        // The base Idle registers no handlers, so a subclass that does not override it receives
        // nothing in its starting behavior.
        Become(() => Idle());
    }

    protected IApciPlusService ApciPlusService { get; }

    protected IMapperService MapperService { get; }

    protected IDataSourceFactory DataSourceFactory { get; }

    protected ILogService LogService { get; }

    protected ISerializer Serializer { get; }

    protected virtual void Idle()
    {
    }

    /// <summary>
    /// Distinct removes duplicate references so ToDictionary does not throw on a repeated key. For
    /// example, ["a","b","a"] fetches two files and yields two entries. The default comparison is
    /// case-sensitive, so "A" and "a" are fetched separately.
    /// </summary>
    protected IReadOnlyDictionary<string, Stream> GetStreamReferences(IReadOnlyList<string> contentReferences)
    {
        return contentReferences
            .Distinct()
            .Select(cr => new { Id = cr, Stream = fidoService.GetFile(cr, null) })
            .ToDictionary(x => x.Id, x => x.Stream);
    }
}
