using System.IO;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The embedded presetTableStyles document that defines the built-in table and pivot styles.
	/// </summary>
	internal static class TableStyleResources
	{
		private const string presetTableStylesName = "Office.Spreadsheet.Resources.presetTableStyles.xml";

		/// <summary>
		/// One child element per style, holding its dxfs and its tableStyle; read from the assembly
		/// on each call.
		/// </summary>
		internal static string presetTableStyles
		{
			get
			{
				using (Stream stream = typeof(TableStyleResources).Assembly.GetManifestResourceStream(presetTableStylesName))
				using (StreamReader reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}
	}
}
