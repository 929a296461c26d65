/*
 * Models the series axis that Bar3DChart uses as its third axis, read and written as a "serAx"
 * element. The shared axis content is handled by the base methods, followed by optional label and
 * tick-mark skip intervals.
 */
using Office.Core;
using Office.Chart;
using Office.Core.Serialization;

namespace Office.Chart
{
	public class SeriesAxis : Axis  
	{
		/// <summary>
		/// A null value means the element was absent. A null is passed back to the optional writer.
		/// </summary>
		public int? TickLabelSkip { get { return tickLabelSkip; } set { tickLabelSkip = value; } }
		public int? TickMarkSkip { get { return tickMarkSkip; } set { tickMarkSkip = value; } }

		int? tickLabelSkip;
		int? tickMarkSkip;

		internal override void ReadXmlCore( ReadContext context )
		{
			using( var xmlContext = context.Read( "serAx" ) )
			{
				ReadXmlBase( xmlContext );

				// Both skips are read after the base content, in the same order the writer emits
				// them.
				TickLabelSkip = xmlContext.ReadOptionalElementIntegerAttribute( "tickLblSkip" );
				TickMarkSkip = xmlContext.ReadOptionalElementIntegerAttribute( "tickMarkSkip" );

				xmlContext.WarnIf( "crtExt" );
			}
		}

		internal override void WriteXmlCore( WriteContext context )
		{
			using( var xmlContext = context.Write( "serAx" ) )
			{
				WriteXmlBase( xmlContext );

				xmlContext.WriteOptionalElementIntegerAttribute( "tickLblSkip", TickLabelSkip );
				xmlContext.WriteOptionalElementIntegerAttribute( "tickMarkSkip", TickMarkSkip );

				xmlContext.WarnIf( "crtExt" );
			}
		}
	}
}
