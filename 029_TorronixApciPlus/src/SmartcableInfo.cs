/*
 * Holds six identification strings for a smartcable. The constructor sets them once, and the
 * private setters mean nothing outside the class can change them; ISmartcableInfo exposes them
 * read-only.
 */
using System;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus
{
	public class SmartcableInfo : ISmartcableInfo
	{
		public String BootVersion
		{
			get;
			private set;
		}

		public String SoftwareVersion
		{
			get;
			private set;
		}

		public String SerialNumber
		{
			get;
			private set;
		}

		public String HardwareRevision
		{
			get;
			private set;
		}

		public String ProductionDate
		{
			get;
			private set;
		}

		public String PartNumber
		{
			get;
			private set;
		}

		/// <summary>
		/// Stores each argument unchanged, null included; no value is validated or parsed.
		/// </summary>
		public SmartcableInfo(string bootVersion, string softwareVersion, string serialNumber, string hardwareRevision, string productionDate, string partNumber)
		{
			BootVersion = bootVersion;
			SoftwareVersion = softwareVersion;
			SerialNumber = serialNumber;
			HardwareRevision = hardwareRevision;
			ProductionDate = productionDate;
			PartNumber = partNumber;
		}
	}
}
