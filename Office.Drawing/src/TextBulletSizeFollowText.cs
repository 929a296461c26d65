/*
 * Reads and writes an empty buSzTx element. The class has no data, so the presence of the element
 * is all it records.
 */
using Office.Core.Serialization;
using System.Windows;

namespace Office.Drawing
{
	public class TextBulletSizeFollowText : TextBulletSize
	{
		#region Methods

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("buSzTx"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("buSzTx"))
			{
			}
		}

		#endregion
	}
}
