using System.Collections.Generic;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
	using Entities;
	/// <summary>
	/// Contains provider for files used in reprogrammings
	/// </summary>
	public class DownloadSpecification : IDownloadSpecification
	{
		/// <summary>
		/// Disposes every package value; a null value in the dictionary would throw here and leave
		/// the later packages undisposed.
		/// </summary>
		public void Dispose()
		{
			foreach (var package in this.Packages)
			{
				package.Value.Dispose();
			}
		}

		/// <summary>
		/// Gets or sets the dictionary containing packages
		/// </summary>
		public IDictionary<INode, ISoftwarePackage> Packages { get; set; } = new Dictionary<INode, ISoftwarePackage>();
	}
}
