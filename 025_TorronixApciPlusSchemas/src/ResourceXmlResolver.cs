using System.IO;
using System.Text;
using System.Net;
using System.Xml;

namespace Torronix.ApciPlus.Schemas
{
    /// <summary>
    /// Internal class to handle xml import and include XmlResolver restrictions.
    /// Excludes remote access and resolves to resource stream instead
    /// </summary>
    class ResourceXmlResolver : XmlResolver
    {
        /// <summary>
        /// Every import or include the schema set meets comes here instead of the network; a null
        /// return leaves that reference unresolved.
        /// </summary>
        public override object? GetEntity(System.Uri absoluteUri, string? role, System.Type? ofObjectToReturn)
        {
            string schemaName = Path.GetFileName(absoluteUri.ToString());

            // Check if we have xsd or resource name
            if (schemaName.Contains(".xsd"))
            {
                // Load xsd schema from resources
                string resourceName = $@"Torronix.ApciPlus.Schemas.Resources.{schemaName}";
                // Only names containing ".xsd" are read from embedded resources, and a name with
                // no matching resource yields null.
                return this.GetType().Assembly.GetManifestResourceStream(resourceName);
            }
 
            // Load other resources using resource properties
            schemaName = schemaName.Replace('.', '_').Replace('-', '_');
            // Other names map to string resource keys, so "DTC-Meta.data" is looked up as
            // "DTC_Meta_data".
            var schemaContent = Properties.Resources.ResourceManager.GetString(schemaName);
            if (schemaContent != null)
            {
                // The string is encoded as ASCII, so any character outside ASCII becomes '?' in
                // the stream.
                return new MemoryStream(
                    Encoding.ASCII.GetBytes(schemaContent));
            }

            return null;
        }

        public override ICredentials Credentials
        {
            // Assigning credentials always throws.
            set { throw new System.NotImplementedException(); }
        }
    }
}
