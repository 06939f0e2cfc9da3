/*
 * Returns a fresh XmlVersion pairing version text with its XML namespace for definition formats
 * 1.2 and 1.3.
 */
namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
	internal static class DataDefinitionVersion
	{
		public static XmlVersion V12
		{
			get { return new XmlVersion("1.2", DataDef1_2.Namespace.ToString()); }
		}
		public static XmlVersion V13
		{
			get { return new XmlVersion("1.3", "http://esw.torronix.com/datadefinition/1_3"); }
		}
	}
}
