/*
 * Supplies the backend relative path shared by both metadata services: the online service posts
 * node-information requests to it, and the offline service matches stored packages against it.
 */
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using System.Net.Http;
using ProdComOnline.Types.Features.NodeInformation;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Services.Metadata
{
    internal abstract class MetadataServiceBase
    {
        /// <summary>
        /// The offline lookup pairs this path with POST, so stored packages match only if they were
        /// recorded for this exact path and method.
        /// </summary>
        protected const string RelativePath = "prodcom/v3/metadata/getnodeinformation";
    }
}
