using System.IO;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The embedded styles part that defines the built-in cell styles (Normal, Good, Heading 1, ...).
	/// </summary>
	internal static class StyleResources
	{
		private const string stylesName = "Office.Spreadsheet.Resources.Styles.xml";

		/// <summary>
		/// The SpreadsheetML styleSheet document, read from the assembly on each call.
		/// </summary>
		internal static string Styles
		{
			get
			{
				using (Stream stream = typeof(StyleResources).Assembly.GetManifestResourceStream(stylesName))
				using (StreamReader reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}
	}
}
