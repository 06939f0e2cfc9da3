/*
 * Discovers by reflection every public, non-abstract JsonConverter class in this assembly and
 * creates one instance of each. Both lists are built once, on first access, through Lazy. Reading
 * AllConverters first forces AllConverterTypes. Activator.CreateInstance needs a public
 * parameterless constructor on every discovered converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Converters
{
    public static class Constants
    {
        private static readonly Lazy<IReadOnlyList<JsonConverter>> lazyAllConverters
            = new Lazy<IReadOnlyList<JsonConverter>>(LoadAllConverters);

        private static readonly Lazy<IReadOnlyList<Type>> lazyAllConverterTypes
            = new Lazy<IReadOnlyList<Type>>(LoadAllConverterTypes);

        public static IReadOnlyList<JsonConverter> AllConverters => lazyAllConverters.Value;

        public static IReadOnlyList<Type> AllConverterTypes => lazyAllConverterTypes.Value;

        /// <summary>
        /// Lazy runs this only once, so every reader of AllConverters shares the same converter
        /// objects.
        /// </summary>
        private static IReadOnlyList<JsonConverter> LoadAllConverters()
            => AllConverterTypes.Select(t => (JsonConverter)Activator.CreateInstance(t)).ToList();

        private static IReadOnlyList<Type> LoadAllConverterTypes()
            => typeof(Constants).Assembly.GetTypes()
                                .Where(t => (t.IsPublic || t.IsNestedPublic) && t.IsClass && !t.IsAbstract && typeof(JsonConverter).IsAssignableFrom(t))
                                .ToList();
    }
}
