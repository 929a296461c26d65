/*
 * Internal cell formatting properties, numbered from zero.
 */
namespace Office.Spreadsheet
{
	internal enum CellProperty
	{
		Background,
		Foreground,
		VerticalAlignment,
		HorizontalAlignment,
		FontWeight,
		FontStyle,
		FontUnderline,
		TextWrapping,
		FontSize,
		FontFamily,
		Indentation,
		Format,
		Borders,
		IsLocked,
		IsHidden,
		IsVertical,
		Rotation,
		/// <summary>
		/// Max comes last, so its value, 17, counts the members before it.
		/// </summary>
		Max
	}
}
