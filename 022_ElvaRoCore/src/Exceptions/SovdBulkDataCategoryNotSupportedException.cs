using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     SOVD bulk data category not supported exception.
    /// </summary>
    [ErrorCode(30074)]
    [Serializable]
    public class SovdBulkDataCategoryNotSupportedException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdBulkDataCategoryNotSupportedException" /> class.
        /// </summary>
        /// <param name="category">Bulk data category.</param>
        public SovdBulkDataCategoryNotSupportedException(string category)
            : base($"SOVD bulk-data category '{category}' is not supported.")
        {
            // The category is kept as given, including null or blank, for handlers that need it
            // apart from the message.
            Category = category;
        }

        /// <summary>
        ///     Gets the bulk data category.
        /// </summary>
        public string Category { get; }
    }
}
