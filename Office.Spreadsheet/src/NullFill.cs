using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A fill element with no pattern or gradient inside: it paints nothing. All such fills are
	/// equal.
	/// </summary>
	public class NullFill : Fill
	{
		public override int GetHashCode()
		{
			return 0;
		}

		public override bool Equals(Fill fill)
		{
			return fill is NullFill;
		}

		internal override Fill Clone()
		{
			return new NullFill();
		}

		/// <summary>
		/// The empty fill element has already been read by Fill.ReadFill; nothing is left.
		/// </summary>
		internal override void ReadXmlCore(ReadContext context)
		{
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("fill"))
			{
			}
		}
	}
}
