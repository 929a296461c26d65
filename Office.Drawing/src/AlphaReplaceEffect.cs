/*
 * An effect whose one integer, the a attribute of an alphaRepl element, is read into Alpha and
 * written back with no conversion or range check.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	public class AlphaReplaceEffect : Effect
	{
		private int a;

		/// <summary>
		/// Alpha
		/// </summary>
		public int Alpha
		{
			get { return a; }
			set { a = value; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (var r = context.Read("alphaRepl"))
			{
				Alpha = r.GetInteger("a");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (var w = context.Write("alphaRepl"))
			{
				w.SetInteger("a", Alpha);
			}
		}
	}
}
