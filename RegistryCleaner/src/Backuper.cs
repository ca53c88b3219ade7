/*
 * Writes each error currently held in HelpfulClass.RegistryCleaner.Error to fileName as an XML
 * array of their XmlItem snapshots; the scan argument is not read.
 */
using System.Xml.Serialization;
using System.IO;
using Common;


namespace RegistryCleaner
{
	/// <summary>
	/// Makes backup file.
	/// </summary>
	internal static class Backuper
	{
		public static void CreateBackup(string fileName, RegScannerMasterClass scan)
		{
			Logger.Log("Start CreateBackup");


            XmlSerializer ser = new XmlSerializer(typeof(XmlRegistryError[]));
			// Passing false for append overwrites any existing file at fileName instead of adding
			// to it.
			StreamWriter writer = new StreamWriter(fileName, false);

			XmlRegistryError[] records = new XmlRegistryError[HelpfulClass.RegistryCleaner.Error.Count];
			for (int i = 0; i < records.Length; i++)
			{
				records[i] = HelpfulClass.RegistryCleaner.Error[i].XmlItem;
			}
			ser.Serialize(writer, records);
			writer.Close();


			Logger.Log("End CreateBackup");
		}




	}

}
