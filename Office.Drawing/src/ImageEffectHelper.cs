using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Office.Drawing
{
	/// <summary>
	/// Builds the picture of an elliptic crop effect: a luminance ramp that is white in the
	/// middle and black at the edge of the ellipse, of which a part can then be cut out.
	/// </summary>
	public class ImageEffectHelper
	{
		Bitmap image;

		/// <summary>
		/// A helper without a picture; GetImage then returns null.
		/// </summary>
		public ImageEffectHelper()
		{
		}

		public ImageEffectHelper(int width, int height)
		{
			image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
		}

		/// <summary>
		/// Paints the luminance ramp over a width by height area of the picture, black outside the
		/// ellipse.
		/// </summary>
		public void DrawLuminance(int width, int height)
		{
			using (Graphics graphics = Graphics.FromImage(image))
			using (GraphicsPath ellipse = new GraphicsPath())
			{
				graphics.Clear(Color.Black);
				ellipse.AddEllipse(0, 0, width, height);
				using (PathGradientBrush brush = new PathGradientBrush(ellipse))
				{
					brush.CenterColor = Color.White;
					brush.SurroundColors = new[] { Color.Black };
					graphics.FillPath(brush, ellipse);
				}
			}
		}

		/// <summary>
		/// Cuts off the given shares of the picture from each edge (0.25 takes a quarter away);
		/// with scale the rest is stretched back to the full size, otherwise the picture shrinks
		/// to it.
		/// </summary>
		public void CalculateCropEffect(float cropLeft, float cropTop, float cropRight, float cropBottom, bool scale)
		{
			int width = image.Width, height = image.Height;
			RectangleF source = new RectangleF(cropLeft * width, cropTop * height,
			                                   Math.Max(1, (1 - cropLeft - cropRight) * width),
			                                   Math.Max(1, (1 - cropTop - cropBottom) * height));
			Size size = scale ? image.Size : new Size((int)Math.Ceiling(source.Width), (int)Math.Ceiling(source.Height));
			Bitmap cropped = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
			using (Graphics graphics = Graphics.FromImage(cropped))
			{
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(image, new RectangleF(0, 0, size.Width, size.Height), source, GraphicsUnit.Pixel);
			}
			image.Dispose();
			image = cropped;
		}

		public System.Drawing.Image GetImage()
		{
			return image;
		}
	}
}
