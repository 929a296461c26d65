using System.Windows.Media;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A fill with a picture (blipFill): the picture, the part of it that is used and how it
	/// fills the shape, stretched or tiled.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.14</para>
	public class BlipFillProperties : FillProperties
	{
		Blip blip;

		public Blip Blip
		{
			get { return blip; }
			set
			{
				blip = value;
				NotifyPropertyChanged("Blip");
			}
		}

		public int? Dpi { get; set; }

		public bool? RotateWithShape { get; set; }

		/// <summary>
		/// The part of the picture that is used, as shares cut off each edge; null for all of it.
		/// </summary>
		public RelativeRectangle SourceRectangle { get; set; }

		public FillModeProperties FillMode { get; set; }

		/// <summary>
		/// An image brush of the picture, or null when there is none; the fill mode sets how it
		/// is stretched or tiled.
		/// </summary>
		internal override Brush ToBrush(ColorScheme colorScheme)
		{
			if (Blip == null || Blip.Source == null)
			{
				return null;
			}
			var brush = new ImageBrush(Blip.Source);
			if (FillMode != null)
			{
				FillMode.Apply(brush);
			}
			brush.Freeze();
			return brush;
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.ReadAndSwitch("blipFill", DrawingConstants.DrawingNamespace, false))
			{
				Dpi = c.GetOptionalInteger("dpi");
				RotateWithShape = c.GetOptionalBoolean("rotWithShape");
				blip = c.ReadOptionalElement<Blip>("blip");
				SourceRectangle = c.ReadOptionalElementAs<RelativeRectangle>("srcRect");
				FillMode = FillModeProperties.ReadOptionalFillModeProperties(c);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.WriteAndSwitch("blipFill", DrawingConstants.DrawingNamespace))
			{
				c.SetOptionalInteger("dpi", Dpi);
				c.SetOptionalBoolean("rotWithShape", RotateWithShape);
				c.WriteOptionalElement(Blip);
				c.WriteOptionalElementAs(SourceRectangle, "srcRect");
				c.WriteOptionalElement(FillMode);
			}
		}
	}
}
