/*
 * Maps each of the twelve theme colour slots (two backgrounds, two texts, six accents and two
 * hyperlink colours) to a ColorSchemeIndex. It uses the named form of serialization, so the caller
 * supplies the element name and all twelve values travel as attributes of that one element. Read
 * and write visit the same attributes in the same order, and neither keeps an extension list.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Instances start with every slot at the enum's default value until a read or a setter assigns
	/// it.
	/// </summary>
	public class ColorMapping : IOfficeXmlSerializableAs
	{
		#region Properties

		public ColorSchemeIndex Background1
		{
			get { return this.bg1; }
			set { this.bg1 = value; }
		}
		public ColorSchemeIndex Text1
		{
			get { return this.tx1; }
			set { this.tx1 = value; }
		}
		public ColorSchemeIndex Background2
		{
			get { return this.bg2; }
			set { this.bg2 = value; }
		}
		public ColorSchemeIndex Text2
		{
			get { return this.tx2; }
			set { this.tx2 = value; }
		}
		public ColorSchemeIndex Accent1
		{
			get { return this.accent1; }
			set { this.accent1 = value; }
		}
		public ColorSchemeIndex Accent2
		{
			get { return this.accent2; }
			set { this.accent2 = value; }
		}
		public ColorSchemeIndex Accent3
		{
			get { return this.accent3; }
			set { this.accent3 = value; }
		}
		public ColorSchemeIndex Accent4
		{
			get { return this.accent4; }
			set { this.accent4 = value; }
		}
		public ColorSchemeIndex Accent5
		{
			get { return this.accent5; }
			set { this.accent5 = value; }
		}
		public ColorSchemeIndex Accent6
		{
			get { return this.accent6; }
			set { this.accent6 = value; }
		}
		public ColorSchemeIndex Hyperlink
		{
			get { return this.hlink; }
			set { this.hlink = value; }
		}
		public ColorSchemeIndex FollowedHyperlink
		{
			get { return this.folHlink; }
			set { this.folHlink = value; }
		}

		#endregion

		#region IOfficeXmlSerializableAs Members

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			// Every attribute is read with GetEnum rather than an optional getter, so each of the
			// twelve is treated as required; an extLst child is only handed to WarnIf and never
			// kept.
			using (ReadContext c = context.Read(name))
			{
				c.WarnIf("extLst");
				this.Background1 = c.GetEnum<ColorSchemeIndex>("bg1");
				this.Text1 = c.GetEnum<ColorSchemeIndex>("tx1");
				this.Background2 = c.GetEnum<ColorSchemeIndex>("bg2");
				this.Text2 = c.GetEnum<ColorSchemeIndex>("tx2");
				this.Accent1 = c.GetEnum<ColorSchemeIndex>("accent1");
				this.Accent2 = c.GetEnum<ColorSchemeIndex>("accent2");
				this.Accent3 = c.GetEnum<ColorSchemeIndex>("accent3");
				this.Accent4 = c.GetEnum<ColorSchemeIndex>("accent4");
				this.Accent5 = c.GetEnum<ColorSchemeIndex>("accent5");
				this.Accent6 = c.GetEnum<ColorSchemeIndex>("accent6");
				this.Hyperlink = c.GetEnum<ColorSchemeIndex>("hlink");
				this.FollowedHyperlink = c.GetEnum<ColorSchemeIndex>("folHlink");
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			// Mirrors the read with the same twelve attribute names, each paired with the property
			// it was read into, so a change to one list must be made in the other to keep round
			// trips intact.
			using (WriteContext c = context.Write(name))
			{
				c.WarnIf("extLst");
				c.SetEnum("bg1", this.Background1);
				c.SetEnum("tx1", this.Text1);
				c.SetEnum("bg2", this.Background2);
				c.SetEnum("tx2", this.Text2);
				c.SetEnum("accent1", this.Accent1);
				c.SetEnum("accent2", this.Accent2);
				c.SetEnum("accent3", this.Accent3);
				c.SetEnum("accent4", this.Accent4);
				c.SetEnum("accent5", this.Accent5);
				c.SetEnum("accent6", this.Accent6);
				c.SetEnum("hlink", this.Hyperlink);
				c.SetEnum("folHlink", this.FollowedHyperlink);
			}
		}

		#endregion

		/// <summary>
		/// Backing fields named after the XML attributes they carry.
		/// </summary>
		ColorSchemeIndex accent1;
		ColorSchemeIndex accent2;
		ColorSchemeIndex accent3;
		ColorSchemeIndex accent4;
		ColorSchemeIndex accent5;
		ColorSchemeIndex accent6;
		ColorSchemeIndex bg1;
		ColorSchemeIndex bg2;
		ColorSchemeIndex folHlink;
		ColorSchemeIndex hlink;
		ColorSchemeIndex tx1;
		ColorSchemeIndex tx2;
	}
}
