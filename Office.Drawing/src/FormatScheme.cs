using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Formatting scheme.
	/// </summary>
	/// <remarks>
	/// These elements define the background style for each layer of the theme.
	/// They allow both the graphical shading and the coloring of the background layer to be controlled by the theme.
	/// </remarks>
	/// <para>ECMA-376 Part 1:20.1.4.1.15</para>
	public class FormatScheme : IOfficeXmlSerializable
	{
		List<FillProperties> backgroundFillStyles = new List<FillProperties>();

		List<EffectStyleItem> effectStyles = new List<EffectStyleItem>();

		List<FillProperties> fillStyles = new List<FillProperties>();

		List<LineProperties> lineStyles = new List<LineProperties>();

		string name = "";

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets or sets the background fill styles.
		/// </summary>
		/// <value>The background fill styles.</value>
		public List<FillProperties> BackgroundFillStyles
		{
			get { return backgroundFillStyles; }
			set { backgroundFillStyles = value; }
		}

		/// <summary>
		/// Gets or sets the fill styles.
		/// </summary>
		/// <value>The fill styles.</value>
		public List<FillProperties> FillStyles
		{
			get { return fillStyles; }
			set { fillStyles = value; }
		}

		/// <summary>
		/// Gets the line styles.
		/// </summary>
		/// <value>The line styles.</value>
		public List<LineProperties> LineStyles
		{
			get { return lineStyles; }
		}

		/// <summary>
		/// Gets or sets the effect styles.
		/// </summary>
		/// <value>The effect styles.</value>
		public List<EffectStyleItem> EffectStyles
		{
			get { return effectStyles; }
			set { effectStyles = value; }
		}

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("fmtScheme"))
			{
				// A missing name becomes "", so Name is not null right after a read.
				name = c.GetOptionalString("name");
				if (name == null) this.Name = "";
				// The four lists are read in the fixed order fill, line, effect and background.
				// Each later read expects the earlier lists to have been consumed.
				using (ReadContext c2 = c.Read("fillStyleLst"))
				{
					// Fills are read until ReadFillProperties returns null, which happens at the
					// first child that is not a fill. An empty list gives no entries.
					FillProperties obj = FillProperties.ReadFillProperties(c2);
					while (obj != null)
					{
						this.FillStyles.Add(obj);
						obj = FillProperties.ReadFillProperties(c2);
					}
				}

				// The line list is optional, so this field can be null here. In that case WriteXml
				// omits lnStyleLst.
				this.lineStyles = c.ReadOptionalListElement<LineProperties>("lnStyleLst", "ln");

				using (ReadContext c2 = c.Read("effectStyleLst"))
				{
					c2.PassAttributes();
					// Reading stops at the first child that is not effectStyle.
					while (c2.ReaderLocalName == "effectStyle")
					{
						this.EffectStyles.Add(c2.ReadElement<EffectStyleItem>());
					}
				}

				using (ReadContext c2 = c.Read("bgFillStyleLst"))
				{
					FillProperties obj = FillProperties.ReadFillProperties(c2);
					while (obj != null)
					{
						this.BackgroundFillStyles.Add(obj);
						obj = FillProperties.ReadFillProperties(c2);
					}
				}
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("fmtScheme"))
			{
				c.SetOptionalString("name", name);
				if (name == null) this.Name = "";
				using (WriteContext c2 = c.Write("fillStyleLst"))
				{
					// These fills are written through WriteXmlCore, while the other lists use
					// WriteElement.
					foreach (FillProperties obj in this.fillStyles)
					{
						obj.WriteXmlCore(c2);
					}
				}

				// The line list may be null after a read or after assignment, unlike the three
				// lists that are always written.
				if (this.lineStyles != null)
					using (WriteContext c2 = c.Write("lnStyleLst"))
					{
						foreach (LineProperties obj in this.LineStyles)
						{
							c2.WriteElement(obj);
						}
					}

				using (WriteContext c2 = c.Write("effectStyleLst"))
				{
					foreach (EffectStyleItem obj in this.EffectStyles)
					{
						c2.WriteElement(obj);
					}
				}

				using (WriteContext c2 = c.Write("bgFillStyleLst"))
				{
					foreach (FillProperties obj in this.BackgroundFillStyles)
					{
						c2.WriteElement(obj);
					}
				}
			}
		}

		#endregion
	}
}
