/*
 * Response to a file push that adds an update package id string on top of IResponse.
 */
using System;
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    public interface IFilePushStatus : IResponse, IEquatable<IFilePushStatus>
    {
        /// <summary>
        /// Returns given <param name="UpdatePackageId"></param>
        /// </summary>
        public string UpdatePackageId { get; }
    }
}
