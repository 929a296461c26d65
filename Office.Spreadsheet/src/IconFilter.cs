using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Keeps the cells that an icon set rule gives a particular icon.
	/// </summary>
	public class IconFilter : Filter
	{
		const string xmlName = "iconFilter";

		public IconSetType IconSet { get; set; }

		/// <summary>
		/// The icon's position in the set, counted from 0; null selects the cells without an icon.
		/// </summary>
		public int? IconId { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read(xmlName))
			{
				IconSet = c.GetEnum<IconSetType>("iconSet");
				IconId = c.GetOptionalUIntegerAsInteger("iconId");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write(xmlName))
			{
				c.SetEnum<IconSetType>("iconSet", IconSet);
				c.SetOptionalUIntegerAsInteger("iconId", IconId);
			}
		}

		/// <summary>
		/// The icon comes from the first icon set rule of the cell's conditional formatting that
		/// uses this set.
		/// </summary>
		internal override bool GetValue(Cell cell)
		{
			int icon = -1;
			ConditionalFormatting formatting = cell.ConditionalFormatting;
			if (formatting != null)
			{
				foreach (ConditionalFormattingRule rule in formatting.Rules)
				{
					IconSetFormattingRule iconRule = rule as IconSetFormattingRule;
					if (iconRule != null && iconRule.IconSet == IconSet)
					{
						icon = iconRule.GetIconIndex(cell);
						break;
					}
				}
			}
			return IconId == null ? icon < 0 : icon == IconId.Value;
		}
	}
}
