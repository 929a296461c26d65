using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How the workbook was last saved or loaded, for recovering it: automatic recovery saves,
	/// a save after a crash, a load of data only or a repairing load.
	/// </summary>
	public class FileRecoveryProperties : IOfficeXmlSerializable
	{
		public FileRecoveryProperties()
		{
			AutoRecover = true;
		}

		public bool AutoRecover { get; set; }

		public bool CrashSave { get; set; }

		public bool DataExtractLoad { get; set; }

		public bool RepairLoad { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("fileRecoveryPr"))
			{
				AutoRecover = c.GetOptionalBoolean("autoRecover", true);
				CrashSave = c.GetOptionalBoolean("crashSave", false);
				DataExtractLoad = c.GetOptionalBoolean("dataExtractLoad", false);
				RepairLoad = c.GetOptionalBoolean("repairLoad", false);
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("fileRecoveryPr"))
			{
				c.SetOptionalBoolean("autoRecover", AutoRecover, true);
				c.SetOptionalBoolean("crashSave", CrashSave, false);
				c.SetOptionalBoolean("dataExtractLoad", DataExtractLoad, false);
				c.SetOptionalBoolean("repairLoad", RepairLoad, false);
			}
		}
	}
}
