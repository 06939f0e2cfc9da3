using AdapterLocate.Windows.Interfaces;
using JetBrains.Annotations;
using System;

namespace AdapterLocate.Windows.Services
{
    /// <summary>
    /// Each created service holds its own LoadLibrary reference, released when that service is
    /// disposed. The caller owns the result.
    /// </summary>
    [PublicAPI]
    public class Rp1210ServiceFactory : IRp1210ServiceFactory
    {
        private readonly IFileService fileService;

        /// <summary>
        /// This constructor will be used to set up the RP1210 service factory. 
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// The parameter <paramref name="fileService"/> is null.
        /// </exception>
        public Rp1210ServiceFactory(IFileService fileService)
        {
            if(fileService == null)
            {
                throw new ArgumentNullException(nameof(fileService));
            }

            this.fileService = fileService;
        }

        /// <summary>
        /// Reachable only through the interface. Load failures from the service constructor
        /// propagate to the caller.
        /// </summary>
        IRp1210Service IRp1210ServiceFactory.CreateRp1210Service(string fileName)
        {
            return new Rp1210Service(fileService, fileName);
        }
    }
}
