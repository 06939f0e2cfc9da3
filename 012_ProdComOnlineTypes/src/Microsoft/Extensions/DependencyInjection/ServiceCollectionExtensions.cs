/*
 * An extension hook that registers nothing: it returns the given collection unchanged, or null
 * when the collection is null.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddProdComOnlineTypes(this IServiceCollection self)
        {
            if (self == null)
            {
                return null;
            }

            return self;
        }
    }
}
