/*
 * Returns a new JPEG encoder for every pixel format passed in.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Office.Drawing.Internals
{
	public class PixelFormatHelper
	{
		public static BitmapEncoder GetEncoder(PixelFormat format)
		{
			return new JpegBitmapEncoder();
		}
	}
}
