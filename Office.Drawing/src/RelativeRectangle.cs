/*
 * Stores four optional edges as fractions and converts them to and from integer attributes scaled
 * by 100000. The element name is whatever the caller supplies. ToRect turns the edges into a WPF
 * Rect.
 */
using Office.Core.Serialization;
using System.Windows;

namespace Office.Drawing
{
	public class RelativeRectangle : IOfficeXmlSerializableAs
	{
		/// <summary>
		/// Scale between attribute values and stored fractions: 50000 reads as 0.5, and 0.5 writes
		/// back as 50000.
		/// </summary>
		const int factor = 100000;

		double? b;
		public double? Bottom
		{
			get { return b; }
			set { b = value; }
		}

		double? l;
		public double? Left
		{
			get { return l; }
			set { l = value; }
		}

		double? r;
		public double? Right
		{
			get { return r; }
			set { r = value; }
		}

		double? t;
		public double? Top
		{
			get { return t; }
			set { t = value; }
		}

		#region IOfficeXmlSerializableAs Members
		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (ReadContext r = context.Read(name))
			{
				Left = r.GetOptionalInteger("l");
				// Division on a null value stays null, so a missing attribute leaves the edge null
				// rather than zero.
				Left = Left / factor;

				Top = r.GetOptionalInteger("t");
				Top = Top / factor;

				Right = r.GetOptionalInteger("r");
				Right = Right / factor;

				Bottom = r.GetOptionalInteger("b");
				Bottom = Bottom / factor;
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext w = context.Write(name))
			{
				if (Left != null)
					w.SetInteger("l", (int)(Left.Value * factor));
				if (Top != null)
					w.SetInteger("t", (int)(Top.Value * factor));
				if (Right != null)
					w.SetInteger("r", (int)(Right.Value * factor));
				if (Bottom != null)
					w.SetInteger("b", (int)(Bottom.Value * factor));
			}
		}
		#endregion

		#region Internal methods
		internal Rect ToRect()
		{
			// All four edges must be set, since Value on a null edge throws
			// InvalidOperationException. For example, Left 0.1 and Right 0.6 give a width of 0.5.
			return new Rect(Left.Value, Top.Value, Right.Value - Left.Value, Bottom.Value - Top.Value);
		}
		#endregion
	}
}
