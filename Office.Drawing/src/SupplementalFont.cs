using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A complex script font for an individual script.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.4.1.9</para>
	public class SupplementalFont : IOfficeXmlSerializable
	{
		#region IOfficeXmlSerializable Members

		string script;
		string typeface;

		/// <summary>
		/// Gets or sets the string identifier of the font.
		/// </summary>
		public string Typeface
		{
			get { return typeface; }
			set { typeface = value; }
		}

		/// <summary>
		/// Returns the name of the script.
		/// </summary>
		public string Script
		{
			get { return script; }
			set { script = value; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("font"))
			{
				// Both attributes are optional, so either property may be null after reading.
				this.Typeface = c.GetOptionalString("typeface");
				this.Script = c.GetOptionalString("script");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("font"))
			{
				// The order of these two writes differs from the read order. This is harmless
				// because XML attribute order carries no meaning.
				c.SetOptionalString("script", this.Script);
				c.SetOptionalString("typeface", this.Typeface);
			}
		}

		#endregion
	}
}
