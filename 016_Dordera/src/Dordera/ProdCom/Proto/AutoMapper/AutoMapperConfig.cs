/*
 * Builds one AutoMapper configuration from the proto, domain and error profiles on first use, and
 * shares a single mapper created from it.
 */
using AutoMapper;

namespace Dordera.ProdCom.Proto.AutoMapper;

public static class AutoMapperConfig
{
    private static readonly System.Lazy<MapperConfiguration> lazyConfiguration =
        new(() => new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<Profiles.ProtoToDorderaProfile>();

            cfg.AddProfile<Profiles.DorderaToProtoProfile>();

            cfg.AddProfile<Profiles.ErrorProfile>();
        }));

    internal static MapperConfiguration Configuration => lazyConfiguration.Value;

    /// <summary>
    /// Reading Mapper first also builds the configuration; default Lazy initialization runs each
    /// factory once even across threads.
    /// </summary>
    private static readonly System.Lazy<IMapper> lazyMapper =
        new(() => lazyConfiguration.Value.CreateMapper());

    public static IMapper Mapper => lazyMapper.Value;
}
