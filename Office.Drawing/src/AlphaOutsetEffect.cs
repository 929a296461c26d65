/*
 * Holds an integer radius for an alphaOutset effect element. The radius moves to and from the
 * optional rad attribute, and 0 is the default used both when reading and when writing.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	class AlphaOutsetEffect : Effect
	{
		int rad;

		public int Radius
		{
			get { return rad; }
			set { rad = value; }
		}

		#region Effect methods
		internal override void ReadXmlCore(ReadContext context)
		{
            using (ReadContext r = context.Read("alphaOutset"))
			{
				Radius = r.GetOptionalInteger("rad", 0);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("alphaOutset"))
			{
				w.SetOptionalInteger("rad", Radius, 0);
			}
		}
		#endregion
	}
}
