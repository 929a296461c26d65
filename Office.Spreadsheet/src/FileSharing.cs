using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Sharing settings of the workbook: whether opening it read-only is recommended, who
	/// reserved it, and the hash of the password that reserves it for writing, kept as the file
	/// gives it.
	/// </summary>
	public class FileSharing : IOfficeXmlSerializable
	{
		public bool ReadOnlyRecommended { get; set; }

		public string UserName { get; set; }

		public string ReservationPassword { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("fileSharing"))
			{
				ReadOnlyRecommended = c.GetOptionalBoolean("readOnlyRecommended", false);
				UserName = c.GetOptionalString("userName");
				ReservationPassword = c.GetOptionalString("reservationPassword");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("fileSharing"))
			{
				c.SetOptionalBoolean("readOnlyRecommended", ReadOnlyRecommended, false);
				c.SetOptionalString("userName", UserName);
				c.SetOptionalString("reservationPassword", ReservationPassword);
			}
		}
	}
}
