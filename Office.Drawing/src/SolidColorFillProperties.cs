/*
 * Represents a solid fill with one color, read and written as a solidFill element. For drawing it
 * becomes a frozen SolidColorBrush. The parameterless constructor starts with white, while the
 * other accepts any color, including null, which ToBrush turns into a null brush.
 */
using Office.Core.Serialization;
using System.Windows.Media;

namespace Office.Drawing
{
	public class SolidColorFillProperties : LineFillProperties
	{
		#region Public Methods
		private ColorBase _color;
		public SolidColorFillProperties()
		{
			_color = new SRgbColor(Colors.White);
		}

		public SolidColorFillProperties( ColorBase color ) 
		{
			_color = color;
		}

		public ColorBase Color
		{
			get { return _color; }
		}

		#endregion

		#region Protected Methods

		internal override Brush ToBrush( ColorScheme colorScheme )
		{
			if ( this.Color == null )
			{
				return null;
			}

			// The color is resolved against the scheme before the brush is built, and Freeze makes
			// the brush read-only.
			var solidColorBrush = new SolidColorBrush( this.Color.ResolveColor( colorScheme ) );
			solidColorBrush.Freeze();
			return solidColorBrush;
		}

		internal override void ReadXmlCore( ReadContext context)
		{
			using( ReadContext reader = context.Read("solidFill"))
			{
				this._color = ColorBase.ReadColor(reader);
			}
		}

		internal override void WriteXmlCore( WriteContext context)
		{
			using( WriteContext writer = context.Write("solidFill"))
			{
				writer.WriteElement(this.Color);
			}
		}

		#endregion
	}

}
