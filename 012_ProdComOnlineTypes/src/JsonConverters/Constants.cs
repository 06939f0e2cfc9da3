/*
 * Finds every public, concrete class in this assembly that derives from Newtonsoft's
 * JsonConverter. It exposes both the list of those types and one instance of each, and builds them
 * lazily on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ProdComOnline.Types.JsonConverters
{
    public static class Constants
    {
        #region Fields

        /// <summary>
        /// Instances are built from the type list, so reading AllConverters also triggers the type
        /// scan. Each Lazy uses its default thread-safe mode, so each scan runs once.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<JsonConverter>> lazyAllConverters = new Lazy<IReadOnlyList<JsonConverter>>(LoadAllConverters);
        private static readonly Lazy<IReadOnlyList<Type>> lazyAllConverterTypes = new Lazy<IReadOnlyList<Type>>(LoadAllConverterTypes);

        #endregion

        #region Properties

        public static IReadOnlyList<JsonConverter> AllConverters => lazyAllConverters.Value;
        public static IReadOnlyList<Type> AllConverterTypes => lazyAllConverterTypes.Value;

        #endregion

        #region Methods

        private static IReadOnlyList<JsonConverter> LoadAllConverters()
        {
            // Activator.CreateInstance needs a public parameterless constructor, so a matched
            // converter without one makes the first access throw.
            return AllConverterTypes.Select(t => (JsonConverter)Activator.CreateInstance(t)).ToList();
        }

        private static IReadOnlyList<Type> LoadAllConverterTypes()
        {
            var assembly = typeof(Constants).Assembly;
            return assembly.GetTypes()
                .Where(t => (t.IsPublic || t.IsNestedPublic) && t.IsClass && !t.IsAbstract && typeof(JsonConverter).IsAssignableFrom(t)).ToList();
        }

        #endregion
    }
}
