using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The caption data source has no caption for a component.
    /// </summary>
    public class ComponentCaptionMissingException : Exception
    {
        internal ComponentCaptionMissingException(IComponentCaptionDataSource dataSource, string partNumber)
            : base(string.Format("No caption for component {0} in data source {1}.", partNumber, dataSource?.GetType().Name))
        {
            PartNumber = partNumber;
        }

        public string PartNumber { get; private set; }
    }
}
