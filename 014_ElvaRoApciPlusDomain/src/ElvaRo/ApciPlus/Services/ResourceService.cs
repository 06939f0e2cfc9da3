/*
 * Reads files embedded in this assembly as manifest resources, either as raw text or deserialized
 * from JSON. The static constructor captures the resource name list once. LoadResource finds a
 * name by suffix and reads its stream to a string, and LoadResourceFromJson passes that string
 * through shared camel-case, string-enum settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using ElvaRo.ApciPlus.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ElvaRo.ApciPlus.Services
{
    internal class ResourceService : IResourceService
    {
        private static readonly Assembly assembly;
        private static readonly IReadOnlyList<string> resourceNames;
        /// <summary>
        /// With OverrideSpecifiedNames false, names set explicitly by attributes are kept as
        /// written, not camel-cased.
        /// </summary>
        private static readonly IContractResolver contractResolver = new DefaultContractResolver
        {
            NamingStrategy = new CamelCaseNamingStrategy
            {
                OverrideSpecifiedNames = false
            }
        };
        private static readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = contractResolver,
            Converters = new List<JsonConverter>
            {
                new StringEnumConverter(),
            },
            Formatting = Formatting.Indented,
            NullValueHandling = NullValueHandling.Ignore
        };

        static ResourceService()
        {
            assembly = typeof(ResourceService).Assembly;
            resourceNames = assembly.GetManifestResourceNames();
        }

        public string LoadResource(string resourceName)
        {
            if (string.IsNullOrWhiteSpace(resourceName))
            {
                throw new ArgumentNullException(nameof(resourceName));
            }

            // Matching is by case-insensitive suffix, and the first hit in manifest order wins:
            // "data.json" matches both "A.data.json" and "A.otherdata.json".
            var resource = resourceNames.FirstOrDefault(
                rn => rn.EndsWith(resourceName, StringComparison.InvariantCultureIgnoreCase));

            // No match leaves null, reported as FileNotFoundException.
            if (string.IsNullOrWhiteSpace(resource))
            {
                throw new FileNotFoundException($"File NOT found '{resourceName}'.", resourceName);
            }

            var result = string.Empty;
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            using (StreamReader reader = new StreamReader(stream))
            {
                result = reader.ReadToEnd();
            }

            return result;
        }

        public T LoadResourceFromJson<T>(string resourceName)
        {
            var json = LoadResource(resourceName);
            // Empty or whitespace-only content returns default(T), such as null for a class,
            // without calling the deserializer.
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }

            return JsonConvert.DeserializeObject<T>(json, jsonSerializerSettings);
        }
    }
}
