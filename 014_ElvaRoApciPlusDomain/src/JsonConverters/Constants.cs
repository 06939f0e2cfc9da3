/*
 * Finds every public, non-abstract class in this assembly that derives from Newtonsoft's
 * JsonConverter, and exposes both the list of those types and one instance of each. AllConverters
 * is built from AllConverterTypes, so both come from the same single scan. Each runs once on first
 * access and then returns the same cached list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public static class Constants
    {
        private static readonly Lazy<IReadOnlyList<JsonConverter>> lazyAllConverters = new Lazy<IReadOnlyList<JsonConverter>>(LoadAllConverters);
        private static readonly Lazy<IReadOnlyList<Type>> lazyAllConverterTypes = new Lazy<IReadOnlyList<Type>>(LoadAllConverterTypes);
        public static IReadOnlyList<JsonConverter> AllConverters => lazyAllConverters.Value;
        public static IReadOnlyList<Type> AllConverterTypes => lazyAllConverterTypes.Value;

        private static IReadOnlyList<JsonConverter> LoadAllConverters()
        {
            // Activator.CreateInstance needs a public parameterless constructor. A converter
            // without one makes the first AllConverters access throw, and Lazy then rethrows that
            // same exception on later reads.
            return AllConverterTypes.Select(t => (JsonConverter)Activator.CreateInstance(t)!).ToList();
        }

        private static IReadOnlyList<Type> LoadAllConverterTypes()
        {
            return typeof(Constants).Assembly.GetTypes().Where(t =>
            {
                // IsPublic is false for every nested type, so nested converters are included only
                // when they are declared nested public.
                if (t.IsPublic || t.IsNestedPublic)
                {
                    if (t.IsClass && !t.IsAbstract)
                    {
                        return typeof(JsonConverter).IsAssignableFrom(t);
                    }
                }
                return false;
            }).ToList();
        }
    }
}
