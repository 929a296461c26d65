using System.Windows.Documents;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A run of text with its character properties (r).
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.3.8</para>
	public class RegularTextRun : RunBase
	{
		TextCharacterProperties rPr;
		string t = string.Empty;

		public RegularTextRun()
		{
		}

		public RegularTextRun(string text)
		{
			this.t = text;
		}

		public string Text
		{
			get { return t; }
			set { t = value; }
		}

		public TextCharacterProperties TextCharacterProperties
		{
			get { return rPr; }
			set { rPr = value; }
		}

		/// <summary>
		/// The character properties, created empty when the run has none yet.
		/// </summary>
		public TextCharacterProperties EnsureTextCharacterProperties()
		{
			if (rPr == null)
				rPr = new TextCharacterProperties();
			return rPr;
		}

		internal override Inline Inline
		{
			get
			{
				var run = new Run(Text);
				if (rPr != null)
					rPr.ApplyTo(run);
				return run;
			}
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("r"))
			{
				TextCharacterProperties = r.ReadOptionalElementAs<TextCharacterProperties>("rPr");
				Text = r.ReadElementString("t");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("r"))
			{
				w.WriteOptionalElementAs(TextCharacterProperties, "rPr");
				using (WriteContext t = w.Write("t"))
				{
					t.WriteString(Text);
				}
			}
		}
	}
}
