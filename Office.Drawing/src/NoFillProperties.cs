using Office.Core.Serialization;
using System.Windows.Media;

namespace Office.Drawing
{
	// This element specifies that no fill is to be applied to the object. Times when this is used would be to have an object that has no 
	// fill, despite what the parent elements properties are.	
	public class NoFillProperties : LineFillProperties
	{
		#region Methods
		internal override Brush ToBrush(ColorScheme colorScheme)
		{
			return Brushes.Transparent;
		}
		#endregion
		#region Effect methods
		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("noFill"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("noFill"))
			{
			}
		}
		#endregion
	}
}
