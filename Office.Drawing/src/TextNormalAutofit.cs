/*
 * Holds the font scale and line-spacing reduction of a normAutofit element, and reads or writes
 * both as optional integer attributes.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal class TextNormalAutofit : TextAutofit
	{
		public int FontScale { get { return fontScale; } set { fontScale = value; } }

		/// <summary>
		/// The initial 100000 matches the read default, so a new instance and one read without
		/// fontScale agree. lnSpcReduction likewise starts at its default of zero.
		/// </summary>
		int fontScale = 100000;
		int lnSpcReduction;

		public int LineSpaceReduction { get { return lnSpcReduction; } set { lnSpcReduction = value; } }
		
		internal override void ReadXmlCore (ReadContext context)
		{
			using (var r = context.Read ("normAutofit")) {
				FontScale = r.GetOptionalInteger ("fontScale", 100000);
				LineSpaceReduction = r.GetOptionalInteger ("lnSpcReduction", 0);
			}
		}

		internal override void WriteXmlCore (WriteContext context)
		{
			using (var r = context.Write ("normAutofit")) {
				r.SetOptionalInteger ("fontScale", FontScale, 100000);
				r.SetOptionalInteger ("lnSpcReduction", LineSpaceReduction, 0);
			}
		}
	}
}
